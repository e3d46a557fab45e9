/*
 * Serves user management over a User repository through the generic CRUD base. It adds a
 * permission check per operation, password hashing, role assignment and permission lookups.
 * Passwords enter as plain text and are kept only as PasswordHasher hashes: Create hashes before
 * mapping, while ChangePassword and ResetPassword overwrite the loaded user's hash. Role
 * membership lives in UserRole rows, which Auth replaces wholesale and Delete clears before
 * removing the user. GetUserRoles and GetPermissions feed the user's role ids, as an unexecuted
 * query, into a second query, so each is sent as one database query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using Abp.Localization;
using Abp.Runtime.Session;
using IwbZero.AppServiceBase;
using IwbZero.Auditing;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using WePlatform.Authorization.Roles;
using WePlatform.Authorization.Users;
using WePlatform.BaseSystem.Roles;
using WePlatform.BaseSystem.Users.Dto;

namespace WePlatform.BaseSystem.Users
{
    /// <summary>
    /// 用户管理：密码只存哈希，从不返回
    /// </summary>
    [AbpAuthorize]
    [AuditLog("用户管理")]
    public class UsersAppService : IwbAsyncCrudAppService<User, UserDto, long, IwbPagedRequestDto, UserCreateDto, UserUpdateDto>, IUsersAppService
    {
        /// <summary>
        /// 重置后的密码
        /// </summary>
        public const string DefaultPassword = "123qwe";

        /// <summary>
        /// Shared by all instances: Create, ChangePassword and ResetPassword hash with it, and
        /// ChangePassword also verifies with it.
        /// </summary>
        private static readonly PasswordHasher<User> Hasher = new PasswordHasher<User>();

        private readonly IRepository<Role> _roleRepository;
        private readonly IRepository<UserRole, long> _userRoleRepository;
        private readonly IRepository<RolePermission, long> _rolePermissionRepository;

        public UsersAppService(IRepository<User, long> repository, IRepository<Role> roleRepository,
            IRepository<UserRole, long> userRoleRepository, IRepository<RolePermission, long> rolePermissionRepository)
            : base(repository, "UserName")
        {
            _roleRepository = roleRepository;
            _userRoleRepository = userRoleRepository;
            _rolePermissionRepository = rolePermissionRepository;
        }

        #region 选择列表操作

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            // The list starts with an empty-valued placeholder that is selected, then adds one
            // item per user with the id as value. A null Name falls back to UserName, but an empty
            // Name does not.
            var list = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            foreach (var info in await Repository.GetAllListAsync())
            {
                list.Add(new SelectListItem { Value = info.Id.ToString(), Text = info.Name ?? info.UserName });
            }
            return list;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var str = "<option value=\"\" selected>请选择...</option>";
            foreach (var info in await Repository.GetAllListAsync())
            {
                // Only the display text is HTML-encoded, since the id is numeric. For example,
                // user 7 named A&B yields <option value="7">A&amp;B</option>.
                str += "<option value=\"" + info.Id + "\">" + WebUtility.HtmlEncode(info.Name ?? info.UserName) + "</option>";
            }
            return str;
        }

        #endregion 选择列表操作

        #region 增删改查

        [AbpAuthorize("Pages.SystemMg.UserMg.Create")]
        public override async Task Create(UserCreateDto input)
        {
            // Create passes 0 as the id to exclude, so any existing user with this name counts;
            // Update passes its own id, so keeping an unchanged name passes.
            await CheckUserName(input.UserName, 0);
            // Replaces the plain text with its hash before mapping, so the mapped User only ever
            // receives the hash; the hasher is given no user object here.
            input.Password = Hasher.HashPassword(null, input.Password);
            await CreateEntity(input);
        }

        [AbpAuthorize("Pages.SystemMg.UserMg.Update")]
        public override async Task Update(UserUpdateDto input)
        {
            await CheckUserName(input.UserName, input.Id);
            await UpdateEntity(input);
        }

        [AbpAuthorize("Pages.SystemMg.UserMg.Delete")]
        public override async Task Delete(EntityDto<long> input)
        {
            // Removes the user's role links first, so no UserRole row is left pointing at the
            // deleted user.
            await _userRoleRepository.DeleteAsync(r => r.UserId == input.Id);
            await base.Delete(input);
        }

        [AbpAuthorize("Pages.SystemMg.UserMg.Query")]
        [DisableAuditing]
        public override Task<PagedResultDto<UserDto>> GetAll(IwbPagedRequestDto input) => base.GetAll(input);

        [AbpAuthorize("Pages.SystemMg.UserMg.Query")]
        [DisableAuditing]
        public override Task<UserDto> GetDto(EntityDto<long> input) => base.GetDto(input);

        [AbpAuthorize("Pages.SystemMg.UserMg.Query")]
        [DisableAuditing]
        public override Task<UserDto> GetDtoById(long id) => base.GetDtoById(id);

        [AbpAuthorize("Pages.SystemMg.UserMg.Query")]
        [DisableAuditing]
        public override Task<UserDto> GetDtoByNo(string no) => base.GetDtoByNo(no);

        /// <summary>
        /// 用户实体带密码哈希，不对外提供
        /// </summary>
        [RemoteService(false)]
        public override Task<User> GetEntity(EntityDto<long> input) => base.GetEntity(input);

        [RemoteService(false)]
        public override Task<User> GetEntityById(long id) => base.GetEntityById(id);

        [RemoteService(false)]
        public override Task<User> GetEntityByNo(string no) => base.GetEntityByNo(no);

        /// <summary>
        /// 用户名已被其他用户占用时报错
        /// </summary>
        private async Task CheckUserName(string userName, long id)
        {
            // Counts users other than the given id that hold exactly this name.
            if (await Repository.CountAsync(u => u.UserName == userName && u.Id != id) > 0)
            {
                CheckErrors($"用户名【{userName}】已存在！");
            }
        }

        #endregion 增删改查

        public async Task ChangeLanguage(ChangeUserLanguageDto input)
        {
            // Stores the language as a per-user setting for the signed-in user; the setting store
            // writes it to the SysSetting table.
            await SettingManager.ChangeSettingForUserAsync(AbpSession.ToUserIdentifier(),
                LocalizationSettingNames.DefaultLanguage, input.LanguageName);
        }

        public async Task<bool> ChangePassword(ChangePasswordDto input)
        {
            var user = await Repository.GetAsync(AbpSession.GetUserId());
            // Only Failed rejects. SuccessRehashNeeded still counts as a correct current password,
            // and the new hash replaces the old one either way.
            if (Hasher.VerifyHashedPassword(user, user.Password, input.CurrentPassword) == PasswordVerificationResult.Failed)
            {
                return false;
            }
            // The tracked entity is changed in place and is saved when the unit of work completes.
            user.Password = Hasher.HashPassword(user, input.NewPassword);
            return true;
        }

        /// <summary>
        /// 解除锁定：停用的用户重新可以登录
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.UserMg.ResetLock")]
        public async Task ResetLock(EntityDto<long> input)
        {
            (await Repository.GetAsync(input.Id)).IsActive = true;
        }

        [AbpAuthorize("Pages.SystemMg.UserMg.ResetPassword")]
        public async Task ResetPassword(EntityDto<long> input)
        {
            var user = await Repository.GetAsync(input.Id);
            // Sets the hash of DefaultPassword on the tracked entity, in the same way
            // ChangePassword does.
            user.Password = Hasher.HashPassword(user, DefaultPassword);
        }

        /// <summary>
        /// 用户的角色换成 input.Names 所列的角色
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.UserMg.Auth")]
        public async Task Auth(AuthDto input)
        {
            // A null list is treated as empty, so the user ends up with no roles.
            var names = input.Names ?? new List<string>();
            // Resolves names to ids before deleting and silently skips unknown names. For example,
            // ["Admin", "x"] with no role named x yields only Admin's id.
            var roleIds = await _roleRepository.GetAll().Where(r => names.Contains(r.Name)).Select(r => r.Id).ToListAsync();
            // Drops every current link and then inserts one per resolved role, so the result is
            // exactly the named roles, not a merge with the old ones.
            await _userRoleRepository.DeleteAsync(r => r.UserId == input.Id);
            foreach (var roleId in roleIds)
            {
                await _userRoleRepository.InsertAsync(new UserRole { UserId = input.Id, RoleId = roleId });
            }
        }

        [AbpAuthorize("Pages.SystemMg.UserMg.Query")]
        [DisableAuditing]
        public async Task<string[]> GetUserRoles(long userId)
        {
            // Left as an unexecuted query, so the next line embeds it as a subquery.
            var roleIds = _userRoleRepository.GetAll().Where(r => r.UserId == userId).Select(r => r.RoleId);
            return await _roleRepository.GetAll().Where(r => roleIds.Contains(r.Id)).Select(r => r.Name).ToArrayAsync();
        }

        /// <summary>
        /// 全部权限及用户经其角色是否持有
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.UserMg.Query")]
        [DisableAuditing]
        public async Task<PermissionAuthDto> GetPermissions(long userId)
        {
            var roleIds = _userRoleRepository.GetAll().Where(r => r.UserId == userId).Select(r => r.RoleId);
            // Collects permission names from every role of the user, so a name held by two roles
            // appears twice.
            var granted = await _rolePermissionRepository.GetAll().Where(p => roleIds.Contains(p.RoleId))
                .Select(p => p.Name).ToListAsync();
            return new PermissionAuthDto { Id = userId, Permissions = RolesAppService.PermissionItems(PermissionManager, granted) };
        }
    }
}
