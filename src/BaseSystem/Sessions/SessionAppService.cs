/*
 * Reports who is logged in by loading the current user and tenant through the base class helpers
 * and mapping each to its login DTO, touching only the parts the session identifies.
 */
using Abp.Auditing;
using System;
using System.Threading.Tasks;
using WePlatform.BaseSystem.Sessions.Dto;

namespace WePlatform.BaseSystem.Sessions
{
    public class SessionAppService : CalrivexAppServiceBase, ISessionAppService
    {
        [DisableAuditing]
        public async Task<GetCurrentLoginInformationsOutput> GetCurrentLoginInformations()
        {
            var output = new GetCurrentLoginInformationsOutput();

            if (AbpSession.UserId.HasValue)
            {
                output.User = ObjectMapper.Map<UserLoginInfoDto>(await GetCurrentUserAsync());
            }

            // Host-side users have no tenant id in ABP, so Tenant stays null for them.
            if (AbpSession.TenantId.HasValue)
            {
                output.Tenant = ObjectMapper.Map<TenantLoginInfoDto>(await GetCurrentTenantAsync());
            }

            return output;
        }
    }
}
