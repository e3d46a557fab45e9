using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Knowledge
{
    /// <summary>
    /// 知识与应急预案的关联
    /// </summary>
    [Table("KnowledgeRelatePlan")]
    public class KnowledgeRelatePlanInfo : Entity
    {
        /// <summary>
        /// 知识编号
        /// </summary>
        [StringLength(128)]
        public string KnowledgeNo { get; set; }

        /// <summary>
        /// 预案编号
        /// </summary>
        [StringLength(128)]
        public string PlanNo { get; set; }
    }
}
