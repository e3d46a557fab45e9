/*
 * Answers ABP's tenant lookups for the single default tenant: the id must equal DefaultTenantId
 * and the name must be exactly "Default" (case-sensitive); anything else yields null.
 */
using Abp.Dependency;
using Abp.MultiTenancy;

namespace WePlatform.MultiTenancy
{
    /// <summary>
    /// 租户查询：多租户关闭，只有默认租户（ABP 把应用级设置存在它名下，找不到它则设置的修改读不到）
    /// </summary>
    public class TenantStore : ITenantStore, ITransientDependency
    {
        public TenantInfo Find(int tenantId) =>
            tenantId == MultiTenancyConsts.DefaultTenantId ? new TenantInfo(tenantId, "Default") : null;

        public TenantInfo Find(string tenancyName) =>
            tenancyName == "Default" ? Find(MultiTenancyConsts.DefaultTenantId) : null;
    }
}
