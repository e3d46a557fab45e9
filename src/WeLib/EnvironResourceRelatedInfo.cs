using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib
{
    /// <summary>
    /// 环境资源与情景/行为的关联
    /// </summary>
    [Table("EnvironResourceRelated")]
    public class EnvironResourceRelatedInfo : Entity
    {
        /// <summary>
        /// 关联信息编号
        /// </summary>
        [StringLength(128)]
        public string RelatedNo { get; set; }

        /// <summary>
        /// 关联类型（DataLibType）
        /// </summary>
        public int RelatedType { get; set; }

        /// <summary>
        /// 环境资源编号
        /// </summary>
        [StringLength(128)]
        public string EnvironResourceNo { get; set; }
    }
}
