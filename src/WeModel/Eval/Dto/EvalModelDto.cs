using Abp.Application.Services.Dto;
using Abp.AutoMapper;

namespace WePlatform.WeModel.Eval.Dto
{
    /// <summary>
    /// Maps both ways and carries no length limits, because it is the read shape returned by the
    /// query methods rather than validated input.
    /// </summary>
    [AutoMapTo(typeof(EvalModelInfo))]
    [AutoMapFrom(typeof(EvalModelInfo))]
    public class EvalModelDto : EntityDto<string>
    {
        /// <summary>
        /// 模型名称
        /// </summary>
        public string ModelName { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 定性评估表达依据
        /// </summary>
        public string QualitativeExpression { get; set; }
        /// <summary>
        /// 评估目标关联编码
        /// </summary>
        public string EvalTargetNo { get; set; }
    }
}
