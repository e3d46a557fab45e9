/*
 * Join row linking a behaviour role to a scene category by their string keys, with navigations
 * that feed the two read-only name properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeBase.BehaviorRole;

namespace WePlatform.WeBase
{
    /// <summary>
    /// 行为角色与场景类别的关联
    /// </summary>
    [Table("RoleRelateCategory")]
    public class RoleRelateCategoryInfo : Entity
    {
        /// <summary>
        /// 角色编号
        /// </summary>
        [StringLength(128)]
        public string RoleNo { get; set; }

        /// <summary>
        /// 类别编号
        /// </summary>
        [StringLength(128)]
        public string CategoryNo { get; set; }

        /// <summary>
        /// ForeignKey names the RoleNo column, so RoleNo holds a BehaviorRoleInfo Id; RoleName is
        /// null unless RoleInfo is loaded.
        /// </summary>
        [ForeignKey("RoleNo")]
        public virtual BehaviorRoleInfo RoleInfo { get; set; }

        /// <summary>
        /// The same pattern ties CategoryNo to SceneCategoryInfo; SceneCategoryName stays null when
        /// this navigation is not loaded.
        /// </summary>
        [ForeignKey("CategoryNo")]
        public virtual SceneCategoryInfo SceneCategoryInfo { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        [NotMapped]
        public string RoleName => RoleInfo?.RoleName;

        /// <summary>
        /// 类别名称
        /// </summary>
        [NotMapped]
        public string SceneCategoryName => SceneCategoryInfo?.CategoryName;
    }
}
