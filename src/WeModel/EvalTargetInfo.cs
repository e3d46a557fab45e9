using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeModel
{
    /// <summary>
    /// 评估指标（树）
    /// </summary>
    [Table("EvalTarget")]
    public class EvalTargetInfo : Entity<string>
    {
        /// <summary>
        /// 父指标编号
        /// </summary>
        [StringLength(128)]
        public string ParentNo { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [StringLength(500)]
        public string Tag { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        public int TargetType { get; set; }

        /// <summary>
        /// 类型路径（祖先编号与本编号，逗号分隔）
        /// </summary>
        [StringLength(500)]
        public string TypePath { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Depth { get; set; }
    }
}
