/*
 * Handles role administration on top of the generic CRUD base: select lists, name-checked create
 * and update, a delete that also removes the role's user links and permission rows, and
 * replacement of a role's granted permissions. Each write and query is guarded by its own
 * Pages.SystemMg.RoleMg permission, which WePlatformAuthorizationProvider picks up from these
 * attributes. The RolePermission rows written by Auth are the same rows PermissionChecker queries,
 * so a change there applies on the next check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using IwbZero.AppServiceBase;
using IwbZero.Auditing;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using WePlatform.Authorization.Roles;
using WePlatform.Authorization.Users;
using WePlatform.BaseSystem.Roles.Dto;
using WePlatform.BaseSystem.Users.Dto;

namespace WePlatform.BaseSystem.Roles
{
    /// <summary>
    /// 角色管理：角色所授的权限即权限检查所读的权限
    /// </summary>
    [AbpAuthorize]
    [AuditLog("角色管理")]
    public class RolesAppService : IwbAsyncCrudAppService<Role, RoleDto, int, IwbPagedRequestDto, RoleCreateDto, RoleUpdateDto>, IRolesAppService
    {
        private readonly IRepository<UserRole, long> _userRoleRepository;
        private readonly IRepository<RolePermission, long> _rolePermissionRepository;

        public RolesAppService(IRepository<Role> repository, IRepository<UserRole, long> userRoleRepository,
            IRepository<RolePermission, long> rolePermissionRepository)
            : base(repository, "Name")
        {
            _userRoleRepository = userRoleRepository;
            _rolePermissionRepository = rolePermissionRepository;
        }

        #region 选择列表操作

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            var list = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            foreach (var info in await Repository.GetAllListAsync())
            {
                // The text falls back to Name when DisplayName is null; an empty DisplayName is
                // used as is.
                list.Add(new SelectListItem { Value = info.Id.ToString(), Text = info.DisplayName ?? info.Name });
            }
            return list;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var str = "<option value=\"\" selected>请选择...</option>";
            foreach (var info in await Repository.GetAllListAsync())
            {
                // Only the text is HTML-encoded; the id is an int written as digits.
                str += "<option value=\"" + info.Id + "\">" + WebUtility.HtmlEncode(info.DisplayName ?? info.Name) + "</option>";
            }
            return str;
        }

        [DisableAuditing]
        public Task<List<SelectListItem>> GetRoleTypeSelect()
        {
            // Unlike the other lists, this one has no placeholder. Values are the enum integers
            // and texts are the member names.
            return Task.FromResult(Enum.GetValues<RoleType>()
                .Select(t => new SelectListItem { Value = ((int)t).ToString(), Text = t.ToString() }).ToList());
        }

        #endregion 选择列表操作

        #region 增删改查

        [AbpAuthorize("Pages.SystemMg.RoleMg.Create")]
        public override async Task Create(RoleCreateDto input)
        {
            // With id 0, any role holding this name counts as a conflict unless its own Id is 0.
            await CheckName(input.Name, 0);
            await CreateEntity(input);
        }

        [AbpAuthorize("Pages.SystemMg.RoleMg.Update")]
        public override async Task Update(RoleUpdateDto input)
        {
            // The role's own Id is excluded, so saving a role under its current name passes.
            await CheckName(input.Name, input.Id);
            await UpdateEntity(input);
        }

        /// <summary>
        /// 删除角色及其用户、权限；静态角色不可删除
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.RoleMg.Delete")]
        public override async Task Delete(EntityDto<int> input)
        {
            // A missing role gives null here, which is not true, so it passes the static check.
            if ((await GetEntityById(input.Id))?.IsStatic == true)
            {
                CheckErrors("系统角色不能删除！");
            }
            // Links and permission rows, matched by RoleId, are removed first, before the base
            // deletes the role itself.
            await _userRoleRepository.DeleteAsync(r => r.RoleId == input.Id);
            await _rolePermissionRepository.DeleteAsync(p => p.RoleId == input.Id);
            await base.Delete(input);
        }

        /// <summary>
        /// These overrides only add the Query permission and switch off auditing; the work stays in
        /// the base.
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<PagedResultDto<RoleDto>> GetAll(IwbPagedRequestDto input) => base.GetAll(input);

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<RoleDto> GetDto(EntityDto<int> input) => base.GetDto(input);

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<RoleDto> GetDtoById(int id) => base.GetDtoById(id);

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<RoleDto> GetDtoByNo(string no) => base.GetDtoByNo(no);

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<Role> GetEntity(EntityDto<int> input) => base.GetEntity(input);

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<Role> GetEntityById(int id) => base.GetEntityById(id);

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public override Task<Role> GetEntityByNo(string no) => base.GetEntityByNo(no);

        /// <summary>
        /// 角色名已被其他角色占用时报错
        /// </summary>
        private async Task CheckName(string name, int id)
        {
            if (await Repository.CountAsync(r => r.Name == name && r.Id != id) > 0)
            {
                CheckErrors($"角色【{name}】已存在！");
            }
        }

        #endregion 增删改查

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public async Task<RoleDto> GetRoleByIdAsync(int roleId)
        {
            // A null role is reported through CheckErrors before mapping.
            var role = await GetEntityById(roleId);
            if (role == null)
            {
                CheckErrors($"未查询到编号为【{roleId}】的记录！");
            }
            var dto = MapToEntityDto(role);
            // UserIds comes from the UserRole links, not from the mapping.
            dto.UserIds = await _userRoleRepository.GetAll().Where(r => r.RoleId == roleId).Select(r => r.UserId).ToListAsync();
            return dto;
        }

        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public async Task<List<long>> GetUsersInRoleAsync(string roleName)
        {
            // This is not executed here; it becomes a subquery, and every role with this exact
            // name contributes its users.
            var roleIds = Repository.GetAll().Where(r => r.Name == roleName).Select(r => r.Id);
            return await _userRoleRepository.GetAll().Where(r => roleIds.Contains(r.RoleId)).Select(r => r.UserId).ToListAsync();
        }

        /// <summary>
        /// 角色的权限换成 input.Names 所列的权限
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.RoleMg.Auth")]
        public async Task Auth(AuthDto input)
        {
            // Works as delete-then-insert. A null Names clears all grants and duplicates are
            // dropped, so Names ["A","B","A"] leaves rows A and B. Names are stored as given,
            // without being checked against the defined permissions.
            var roleId = (int)input.Id;
            await _rolePermissionRepository.DeleteAsync(p => p.RoleId == roleId);
            foreach (var name in (input.Names ?? new List<string>()).Distinct())
            {
                await _rolePermissionRepository.InsertAsync(new RolePermission { RoleId = roleId, Name = name });
            }
        }

        /// <summary>
        /// 全部权限及角色是否持有
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.RoleMg.Query")]
        [DisableAuditing]
        public async Task<PermissionAuthDto> GetPermissions(int roleId)
        {
            // Granted names for this role; names that are no longer defined do not appear in the
            // result.
            var granted = await _rolePermissionRepository.GetAll().Where(p => p.RoleId == roleId).Select(p => p.Name).ToListAsync();
            return new PermissionAuthDto { Id = roleId, Permissions = PermissionItems(PermissionManager, granted) };
        }

        /// <summary>
        /// 每个已定义的权限及其是否在 granted 中
        /// </summary>
        internal static List<PermissionItemDto> PermissionItems(IPermissionManager permissionManager, List<string> granted)
        {
            // Returns every permission known to the permission manager, sorted by name and flagged
            // by an exact List.Contains match against granted.
            return permissionManager.GetAllPermissions().OrderBy(p => p.Name)
                .Select(p => new PermissionItemDto { Name = p.Name, IsGranted = granted.Contains(p.Name) }).ToList();
        }
    }
}
