/*
 * Holds the edited fields of an existing evaluation model, keyed by the string Id from
 * EntityDto<string>, with the same length limits as the create input.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeModel.Eval.Dto
{
    /// <summary>
    /// Mapping runs only toward EvalModelInfo, so these values can be copied onto an entity.
    /// StringLength and MaxLength both count characters, and a null value passes them.
    /// </summary>
    [AutoMapTo(typeof(EvalModelInfo))]
    public class EvalModelUpdateDto : EntityDto<string>
    {
        /// <summary>
        /// 模型名称
        /// </summary>
        [StringLength(50)]
        public string ModelName { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }
        /// <summary>
        /// 定性评估表达依据
        /// </summary>
        [MaxLength(100)]
        public string QualitativeExpression { get; set; }
        /// <summary>
        /// 评估目标关联编码
        /// </summary>
        [MaxLength(128)]
        public string EvalTargetNo { get; set; }
    }
}
