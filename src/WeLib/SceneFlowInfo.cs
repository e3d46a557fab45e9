/*
 * Stores a scene flow: its name, category, the full arrangement JSON in ContentInfo, a state,
 * variables and a component list. When a package model is built, the flow row is found by Id from
 * a block's FlowNos and ContentInfo is parsed as the flow model. Id, FlowName and SceneCategory
 * then overwrite the parsed values; the category row is reachable through the SceneCategory
 * foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeBase;

namespace WePlatform.WeLib
{
    /// <summary>
    /// 情景流
    /// </summary>
    [Table("SceneFlow")]
    public class SceneFlowInfo : Entity<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string FlowName { get; set; }

        /// <summary>
        /// 分类编号
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }

        /// <summary>
        /// 内容信息（情景编排的完整数据）
        /// </summary>
        public string ContentInfo { get; set; }

        /// <summary>
        /// 固化状态
        /// </summary>
        public int SceneFlowState { get; set; }

        /// <summary>
        /// 变量ID:变量类型:变量值
        /// </summary>
        [StringLength(500)]
        public string Variable { get; set; }

        /// <summary>
        /// 构件信息列表
        /// </summary>
        public string ComponentInfo { get; set; }

        [ForeignKey("SceneCategory")]
        public virtual SceneCategoryInfo SceneCategoryInfo { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        [NotMapped]
        public string SceneCategoryName => SceneCategoryInfo?.CategoryName;
    }
}
