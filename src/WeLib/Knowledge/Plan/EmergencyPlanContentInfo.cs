/*
 * One versioned content row of an emergency plan, keyed by int and tied to its plan by PlanNo;
 * IsUse marks the version in use.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace WePlatform.WeLib.Knowledge.Plan
{
    /// <summary>
    /// 预案内容（按版本）
    /// </summary>
    [Table("EmergencyPlanContent")]
    public class EmergencyPlanContentInfo : Entity
    {
        /// <summary>
        /// 预案编号
        /// </summary>
        [StringLength(128)]
        public string PlanNo { get; set; }

        /// <summary>
        /// 关键词（逗号分隔）
        /// </summary>
        public string KeyWord { get; set; }

        /// <summary>
        /// 预案内容
        /// </summary>
        public string PlanContent { get; set; }

        /// <summary>
        /// 版本（如 1.01）
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }

        /// <summary>
        /// 是否当前使用
        /// </summary>
        public bool IsUse { get; set; }

        /// <summary>
        /// PlanNo is the foreign key, and EF Core's Cascade delete behaviour removes the content
        /// rows together with their plan.
        /// </summary>
        [ForeignKey("PlanNo")]
        [DeleteBehavior(DeleteBehavior.Cascade)]
        public virtual EmergencyPlanInfo PlanInfoInfo { get; set; }
    }
}
