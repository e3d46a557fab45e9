using Abp.Application.Services.Dto;
using Abp.AutoMapper;

namespace WePlatform.WeBase.SceneCategory.Dto
{
    /// <summary>
    /// Maps both ways, so the tree fields ParentNo, CategoryPath and Depth can be copied back onto
    /// the entity.
    /// </summary>
    [AutoMapFrom(typeof(SceneCategoryInfo))]
    [AutoMapTo(typeof(SceneCategoryInfo))]
    public class SceneCategoryDto : EntityDto<string>
    {
        /// <summary>
        /// 父类
        /// </summary>
        public string ParentNo { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 类别路径
        /// </summary>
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
        public string Description { get; set; }


    }

}
