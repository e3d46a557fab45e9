using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeBase.BehaviorRole
{
    /// <summary>
    /// 行为角色
    /// </summary>
    [Table("BehaviorRole")]
    public class BehaviorRoleInfo : Entity<string>
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        [StringLength(50)]
        public string RoleName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 场景类别（创建时的类别；类别关联见 RoleRelateCategoryInfo）
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }
    }
}
