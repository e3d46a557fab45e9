/*
 * Current login result; User or Tenant stays null when the session lacks one.
 */
namespace WePlatform.BaseSystem.Sessions.Dto
{
    public class GetCurrentLoginInformationsOutput
    {
        public UserLoginInfoDto User { get; set; }

        public TenantLoginInfoDto Tenant { get; set; }
    }
}
