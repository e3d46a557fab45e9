/*
 * Tenant summary for login information; AutoMapper fills it from Tenant by matching property
 * names, including the inherited Id.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using WePlatform.MultiTenancy;

namespace WePlatform.BaseSystem.Sessions.Dto
{
    [AutoMapFrom(typeof(Tenant))]
    public class TenantLoginInfoDto : EntityDto
    {
        public string TenancyName { get; set; }

        public string Name { get; set; }
    }
}
