using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.BaseSystem.Users.Dto;

namespace WePlatform.BaseSystem.Users
{
    /// <summary>
    /// User administration keyed by long Id. ChangePassword returns a bool outcome rather than
    /// throwing. ResetLock and ResetPassword take only the user Id. GetUserRoles returns role
    /// names, while roles elsewhere are keyed by int.
    /// </summary>
    public interface IUsersAppService :
        ICalrivexZeroAsyncCrudAppService<UserDto, long, IwbPagedRequestDto, UserCreateDto, UserUpdateDto>
    {
        /// <summary>
        /// 切换语言
        /// </summary>
        Task ChangeLanguage(ChangeUserLanguageDto input);

        /// <summary>
        /// 修改密码
        /// </summary>
        Task<bool> ChangePassword(ChangePasswordDto input);

        /// <summary>
        /// 重置锁定
        /// </summary>
        Task ResetLock(EntityDto<long> input);

        /// <summary>
        /// 重置密码
        /// </summary>
        Task ResetPassword(EntityDto<long> input);

        /// <summary>
        /// 用户授权角色
        /// </summary>
        Task Auth(AuthDto input);

        /// <summary>
        /// 得到用户的角色
        /// </summary>
        Task<string[]> GetUserRoles(long userId);

        /// <summary>
        /// 获取功能授权列表
        /// </summary>
        Task<PermissionAuthDto> GetPermissions(long userId);
    }
}
