/*
 * Carries the input for creating a scene category and maps it onto SceneCategoryInfo. When data
 * annotations are validated, the StringLength attributes cap each text field. Parent, path and
 * depth appear here but not in the update type, so through these DTOs they can only be set when a
 * category is created.
 */
using Abp.AutoMapper;
using IwbZero.AppServiceBase;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeBase.SceneCategory.Dto
{
    [AutoMapTo(typeof(SceneCategoryInfo))]
    public class SceneCategoryCreateDto : IwbEntityDto
    {
        /// <summary>
        /// 父类
        /// </summary>
        [StringLength(128)]
        public string ParentNo { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        [StringLength(50)]
        public string CategoryName { get; set; }

        /// <summary>
        /// 类别路径
        /// </summary>
        [StringLength(500)]
        public string CategoryPath { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }


    }

}
