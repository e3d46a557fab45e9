using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Knowledge
{
    /// <summary>
    /// 知识
    /// </summary>
    [Table("Knowledge")]
    public class KnowledgeInfo : Entity<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }
    }
}
