/*
 * Carries the editable fields of an existing scene category, found by the string Id from
 * EntityDto, and maps them onto SceneCategoryInfo. Parent, path and depth cannot be changed
 * through it.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeBase.SceneCategory.Dto
{
    [AutoMapTo(typeof(SceneCategoryInfo))]
    public class SceneCategoryUpdateDto : EntityDto<string>
    {
        /// <summary>
        /// 类别名称
        /// </summary>
        [StringLength(50)]
        public string CategoryName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }


    }

}
