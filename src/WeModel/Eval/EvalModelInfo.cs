using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeModel.Eval
{
    /// <summary>
    /// 评估模型
    /// </summary>
    [Table("EvalModel")]
    public class EvalModelInfo : Entity<string>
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
        /// 定性表达式
        /// </summary>
        [StringLength(100)]
        public string QualitativeExpression { get; set; }

        /// <summary>
        /// 评估指标编号
        /// </summary>
        [StringLength(128)]
        public string EvalTargetNo { get; set; }
    }
}
