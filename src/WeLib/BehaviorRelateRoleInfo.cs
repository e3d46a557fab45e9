/*
 * Join row with its own int key, linking a behaviour (by BehaviorNo) to a behaviour role (by
 * RoleNo).
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeBase.BehaviorRole;

namespace WePlatform.WeLib
{
    /// <summary>
    /// 行为与行为角色的关联
    /// </summary>
    [Table("BehaviorRelateRole")]
    public class BehaviorRelateRoleInfo : Entity
    {
        /// <summary>
        /// 行为编号
        /// </summary>
        [StringLength(128)]
        public string BehaviorNo { get; set; }

        /// <summary>
        /// 角色编号
        /// </summary>
        [StringLength(128)]
        public string RoleNo { get; set; }

        /// <summary>
        /// RoleNo is the foreign key to BehaviorRoleInfo; only the role side has a navigation.
        /// </summary>
        [ForeignKey("RoleNo")]
        public virtual BehaviorRoleInfo RoleInfo { get; set; }
    }
}
