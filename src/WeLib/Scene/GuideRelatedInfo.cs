/*
 * Links a guide to another record by number, with RelatedType giving the library type of that
 * record. The package service reads only rows whose type is the scene type, and takes the guide
 * from the GuideInfo navigation loaded through GuideNo.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeLib.Guide;

namespace WePlatform.WeLib.Scene
{
    /// <summary>
    /// 引导与情景等的关联
    /// </summary>
    [Table("GuideRelated")]
    public class GuideRelatedInfo : Entity
    {
        /// <summary>
        /// 引导编号
        /// </summary>
        [StringLength(128)]
        public string GuideNo { get; set; }

        /// <summary>
        /// 关联信息编号
        /// </summary>
        [StringLength(128)]
        public string RelatedNo { get; set; }

        /// <summary>
        /// 关联类型（DataLibType）
        /// </summary>
        public int RelatedType { get; set; }

        [ForeignKey("GuideNo")]
        public virtual GuideInfo GuideInfo { get; set; }
    }
}
