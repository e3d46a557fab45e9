/*
 * Carries one link between a related record and an environment resource, mapped to and from the
 * relation entity through ABP's AutoMapper attributes.
 */
using Abp.AutoMapper;
using System.ComponentModel.DataAnnotations;


namespace WePlatform.WeLib.Scene.Dto
{
    /// <summary>
    /// Both mapping directions match members by name, so renaming a property here stops it from
    /// carrying over.
    /// </summary>
    [AutoMapTo(typeof(EnvironResourceRelatedInfo))]
    [AutoMapFrom(typeof(EnvironResourceRelatedInfo))]
    public class EnvironResourceRelatedDto
    {
        /// <summary>
        /// 关联信息编号
        /// </summary>
        [MaxLength(128)]
        public string RelatedNo { get; set; }

        /// <summary>
        /// 关联类型
        /// </summary>
        public int RelatedType { get; set; }

        /// <summary>
        /// 【环境】AI场景里的课程
        /// </summary>
        [MaxLength(128)]
        public string EnvironResourceNo { get; set; }
    }

}
