/*
 * Joins a scene to a behavior and stores that behavior's evaluation type and weight for the scene.
 * The package service loads a scene's links together with their BehaviorInfo and copies the weight
 * into the behavior model, so weights live on the link rather than on the behavior.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Scene
{
    /// <summary>
    /// 情景与行为的关联（含评定与权重）
    /// </summary>
    [Table("SceneBehavior")]
    public class SceneBehaviorInfo : Entity
    {
        /// <summary>
        /// 行为编号
        /// </summary>
        [StringLength(128)]
        public string BehaviorNo { get; set; }

        /// <summary>
        /// 情景编号
        /// </summary>
        [StringLength(128)]
        public string SceneNo { get; set; }

        /// <summary>
        /// 行为评定
        /// </summary>
        public int BehaviorEvalType { get; set; }

        /// <summary>
        /// 行为对应的评分的权重
        /// </summary>
        public decimal BehaviorWeight { get; set; }

        [ForeignKey("BehaviorNo")]
        public virtual BehaviorInfo BehaviorInfo { get; set; }
    }
}
