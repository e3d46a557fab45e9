using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Knowledge.Plan
{
    /// <summary>
    /// 应急预案（树）
    /// </summary>
    [Table("EmergencyPlan")]
    public class EmergencyPlanInfo : Entity<string>
    {
        /// <summary>
        /// 父预案编号（根为空）
        /// </summary>
        [StringLength(128)]
        public string ParentNo { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 路径（祖先编号与本编号，逗号分隔）
        /// </summary>
        [StringLength(1000)]
        public string Path { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }
    }
}
