/*
 * Defines a user account and its role links, mapped to Sys_Users and Sys_UserRoles. The UserRole
 * rows are what PermissionChecker and RolesAppService read to tie users to roles.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities.Auditing;

namespace WePlatform.Authorization.Users
{
    /// <summary>
    /// 用户
    /// </summary>
    [Table("Sys_Users")]
    public class User : FullAuditedEntity<long>
    {
        public int? TenantId { get; set; }

        [Required, StringLength(256)]
        public string UserName { get; set; }

        [StringLength(64)]
        public string Name { get; set; }

        [StringLength(64)]
        public string Surname { get; set; }

        [StringLength(256)]
        public string EmailAddress { get; set; }

        /// <summary>
        /// 密码哈希
        /// </summary>
        [StringLength(256)]
        public string Password { get; set; }

        [StringLength(500)]
        public string AvatarImagePath { get; set; }

        /// <summary>
        /// 账号类别：0-岸基系统，1-评估系统，其他-自定义
        /// </summary>
        public int? AccountType { get; set; }

        [StringLength(64)]
        public string AccountNo { get; set; }

        /// <summary>
        /// 用户类别：0-管理员、1-操作员
        /// </summary>
        public int? UserType { get; set; }

        /// <summary>
        /// New users start active unless set otherwise.
        /// </summary>
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// Navigation to this user's role links, which starts as an empty list rather than null.
        /// </summary>
        public virtual ICollection<UserRole> Roles { get; set; } = new List<UserRole>();
    }

    /// <summary>
    /// 用户所属角色
    /// </summary>
    [Table("Sys_UserRoles")]
    public class UserRole : Abp.Domain.Entities.Entity<long>
    {
        /// <summary>
        /// Matched against the checked user's id; each row ties this user id to one role.
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// An int, to match Role's int key and RolePermission.RoleId.
        /// </summary>
        public int RoleId { get; set; }
    }
}
