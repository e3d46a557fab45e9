/*
 * Role service contract: async CRUD over roles keyed by int, with separate create and update DTOs,
 * plus calls for role details, role-type choices, role members and permission grants.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.BaseSystem.Roles.Dto;
using WePlatform.BaseSystem.Users.Dto;

namespace WePlatform.BaseSystem.Roles
{
    /// <summary>
    /// GetUsersInRoleAsync takes the role name, not the int key, and returns member user Ids as
    /// long values.
    /// </summary>
    public interface IRolesAppService :
        ICalrivexZeroAsyncCrudAppService<RoleDto, int, IwbPagedRequestDto, RoleCreateDto, RoleUpdateDto>
    {
        /// <summary>
        /// 根据角色ID获取角色的信息，包含用户体系
        /// </summary>
        Task<RoleDto> GetRoleByIdAsync(int roleId);

        /// <summary>
        /// 角色类型的菜单字符串
        /// </summary>
        Task<List<SelectListItem>> GetRoleTypeSelect();

        /// <summary>
        /// 得到角色下的成员
        /// </summary>
        Task<List<long>> GetUsersInRoleAsync(string roleName);

        /// <summary>
        /// 角色授权
        /// </summary>
        Task Auth(AuthDto input);

        /// <summary>
        /// 获取功能授权列表
        /// </summary>
        Task<PermissionAuthDto> GetPermissions(int roleId);
    }
}
