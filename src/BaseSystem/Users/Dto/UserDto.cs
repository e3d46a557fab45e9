/*
 * Shapes user data for UsersAppService. UserDto is mapped from User for reads and has no password
 * member. The create and update inputs are mapped onto User and carry length limits, which input
 * validation checks before a service method runs. Only the create input holds a password, and
 * Create replaces it with its hash before mapping; otherwise passwords change only through
 * ChangePassword and ResetPassword. The remaining types carry a language name, a password pair,
 * and the role or permission names that Auth and GetPermissions use.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using WePlatform.Authorization.Users;

namespace WePlatform.BaseSystem.Users.Dto
{
    [AutoMapFrom(typeof(User))]
    public class UserDto : EntityDto<long>
    {
        public string UserName { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string EmailAddress { get; set; }

        public int? AccountType { get; set; }

        public string AccountNo { get; set; }

        public int? UserType { get; set; }

        public bool IsActive { get; set; }
    }

    [AutoMapTo(typeof(User))]
    public class UserCreateDto
    {
        [Required, StringLength(256)]
        public string UserName { get; set; }

        [StringLength(64)]
        public string Name { get; set; }

        [StringLength(64)]
        public string Surname { get; set; }

        [StringLength(256)]
        public string EmailAddress { get; set; }

        /// <summary>
        /// The 64-character limit applies to the plain text, because Create overwrites this
        /// property with the hash after validation.
        /// </summary>
        [Required, StringLength(64)]
        public string Password { get; set; }

        public int? AccountType { get; set; }

        [StringLength(64)]
        public string AccountNo { get; set; }

        public int? UserType { get; set; }
    }

    /// <summary>
    /// Has no Password member, so an update input never carries a password.
    /// </summary>
    [AutoMapTo(typeof(User))]
    public class UserUpdateDto : EntityDto<long>
    {
        [Required, StringLength(256)]
        public string UserName { get; set; }

        [StringLength(64)]
        public string Name { get; set; }

        [StringLength(64)]
        public string Surname { get; set; }

        [StringLength(256)]
        public string EmailAddress { get; set; }

        public int? AccountType { get; set; }

        [StringLength(64)]
        public string AccountNo { get; set; }

        public int? UserType { get; set; }

        public bool IsActive { get; set; }
    }

    public class ChangeUserLanguageDto
    {
        [Required]
        public string LanguageName { get; set; }
    }

    public class ChangePasswordDto
    {
        [Required]
        public string CurrentPassword { get; set; }

        [Required]
        public string NewPassword { get; set; }
    }

    /// <summary>
    /// 授权：用户的角色名，或角色的权限名
    /// </summary>
    public class AuthDto : EntityDto<long>
    {
        /// <summary>
        /// Auth treats null as an empty list, which leaves the user with no roles, and it drops any
        /// name that matches no role.
        /// </summary>
        public List<string> Names { get; set; }
    }

    /// <summary>
    /// 全部权限及其是否已授予
    /// </summary>
    public class PermissionAuthDto : EntityDto<long>
    {
        public List<PermissionItemDto> Permissions { get; set; }
    }

    public class PermissionItemDto
    {
        public string Name { get; set; }

        public bool IsGranted { get; set; }
    }
}
