/*
 * Behaviour rule keyed by string and tied to a scene category through SceneCategory. RuleKeyword
 * holds comma-separated keyword:weight pairs, e.g. "fire:2,exit:1".
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeBase;

namespace WePlatform.WeLib
{
    /// <summary>
    /// 行为规则
    /// </summary>
    [Table("Behavior")]
    public class BehaviorInfo : Entity<string>
    {
        /// <summary>
        /// 行为名称
        /// </summary>
        [StringLength(50)]
        public string BehaviorName { get; set; }

        /// <summary>
        /// 场景类别
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }

        /// <summary>
        /// 行为标签
        /// </summary>
        [StringLength(500)]
        public string BehaviorTag { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 规则关键词（关键词:权重，逗号分隔）
        /// </summary>
        [StringLength(500)]
        public string RuleKeyword { get; set; }

        /// <summary>
        /// 角色逻辑类型
        /// </summary>
        public int RoleLogicType { get; set; }

        /// <summary>
        /// Marks SceneCategory as the foreign key to SceneCategoryInfo's Id. SceneCategoryName
        /// reads through this navigation and is null when it is not loaded or the category is
        /// missing.
        /// </summary>
        [ForeignKey("SceneCategory")]
        public virtual SceneCategoryInfo SceneCategoryInfo { get; set; }

        /// <summary>
        /// 场景类别名称
        /// </summary>
        [NotMapped]
        public string SceneCategoryName => SceneCategoryInfo?.CategoryName;
    }
}
