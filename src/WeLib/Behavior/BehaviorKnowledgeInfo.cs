using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Behavior
{
    /// <summary>
    /// 行为与知识的关联
    /// </summary>
    [Table("BehaviorKnowledge")]
    public class BehaviorKnowledgeInfo : Entity
    {
        /// <summary>
        /// 行为编号
        /// </summary>
        [StringLength(128)]
        public string BehaviorNo { get; set; }

        /// <summary>
        /// 知识编号
        /// </summary>
        [StringLength(128)]
        public string KnowledgeNo { get; set; }
    }
}
