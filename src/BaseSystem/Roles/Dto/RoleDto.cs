/*
 * Data shapes for roles: RoleDto is read from a Role, while the create and update inputs are
 * written onto one and repeat the entity's length limits.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using WePlatform.Authorization.Roles;

namespace WePlatform.BaseSystem.Roles.Dto
{
    /// <summary>
    /// UserIds has no counterpart on Role; RolesAppService.GetRoleByIdAsync fills it after mapping.
    /// </summary>
    [AutoMapFrom(typeof(Role))]
    public class RoleDto : EntityDto<int>
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool IsStatic { get; set; }

        public int? RoleType { get; set; }

        /// <summary>
        /// 角色下的用户
        /// </summary>
        public List<long> UserIds { get; set; }
    }

    /// <summary>
    /// Neither input carries IsStatic or TenantId, so those fields are not supplied by them.
    /// </summary>
    [AutoMapTo(typeof(Role))]
    public class RoleCreateDto
    {
        [Required, StringLength(64)]
        public string Name { get; set; }

        [StringLength(64)]
        public string DisplayName { get; set; }

        public int? RoleType { get; set; }
    }

    [AutoMapTo(typeof(Role))]
    public class RoleUpdateDto : EntityDto<int>
    {
        [Required, StringLength(64)]
        public string Name { get; set; }

        [StringLength(64)]
        public string DisplayName { get; set; }

        public int? RoleType { get; set; }
    }
}
