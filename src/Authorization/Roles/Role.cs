/*
 * Defines a role and the permission rows granted to it, mapped to Sys_Roles and
 * Sys_RolePermissions. PermissionChecker compares RolePermission.Name with the permission being
 * checked, for the roles a user is linked to.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;

namespace WePlatform.Authorization.Roles
{
    /// <summary>
    /// 角色
    /// </summary>
    [Table("Sys_Roles")]
    public class Role : FullAuditedEntity<int>
    {
        public int? TenantId { get; set; }

        [Required, StringLength(64)]
        public string Name { get; set; }

        [StringLength(64)]
        public string DisplayName { get; set; }

        /// <summary>
        /// RolesAppService.Delete checks this flag before removing a role.
        /// </summary>
        public bool IsStatic { get; set; }

        /// <summary>
        /// 角色类型（RoleType）
        /// </summary>
        public int? RoleType { get; set; }

        public virtual ICollection<RolePermission> Permissions { get; set; } = new List<RolePermission>();
    }

    /// <summary>
    /// 授予角色的权限
    /// </summary>
    [Table("Sys_RolePermissions")]
    public class RolePermission : Entity<long>
    {
        /// <summary>
        /// Plain key of the owning role, matched against the role ids taken from UserRole.
        /// </summary>
        public int RoleId { get; set; }

        [Required, StringLength(128)]
        public string Name { get; set; }
    }
}
