/*
 * Holds the fields sent to create an evaluation model, each capped by a DataAnnotations length
 * limit.
 */
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using IwbZero.AppServiceBase;

namespace WePlatform.WeModel.Eval.Dto
{
    /// <summary>
    /// AutoMapTo maps only from this DTO to EvalModelInfo, so it can build an entity but not be
    /// filled from one. A null string passes the length attributes, so any field may be left out.
    /// </summary>
    [AutoMapTo(typeof(EvalModelInfo))]
    public class EvalModelCreateDto : IwbEntityDto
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
