/*
 * Base for app services that need the signed-in user or tenant; it loads each by the session's id
 * through repositories set by property injection.
 */
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Abp.Runtime.Session;
using IwbZero.AppServiceBase;
using WePlatform.Authorization.Users;
using WePlatform.MultiTenancy;

namespace WePlatform
{
    /// <summary>
    /// 应用服务基类：当前登录用户与租户
    /// </summary>
    public abstract class CalrivexAppServiceBase : CalrivexZeroAppServiceBase
    {
        public IRepository<User, long> UserRepository { get; set; }

        public IRepository<Tenant> TenantRepository { get; set; }

        protected virtual async Task<User> GetCurrentUserAsync()
        {
            var user = await UserRepository.FirstOrDefaultAsync(AbpSession.GetUserId());
            if (user == null)
            {
                CheckErrors("There is no current user!");
            }
            return user;
        }

        protected virtual async Task<Tenant> GetCurrentTenantAsync()
        {
            // Returns null when no tenant row has the session's tenant id, whereas
            // GetCurrentUserAsync reports an error in that case.
            return await TenantRepository.FirstOrDefaultAsync(AbpSession.GetTenantId());
        }
    }
}
