using Abp.Application.Services.Dto;
using Abp.AutoMapper;


namespace WePlatform.WeLib.Scene.Dto
{
    /// <summary>
    /// Mapped both ways with SceneInfo. Unlike the create and update DTOs, it has no length limits
    /// and no related lists. It adds the name fields SceneCategoryName and GuideNames.
    /// </summary>
    [AutoMapTo(typeof(SceneInfo))]
    [AutoMapFrom(typeof(SceneInfo))]
    public class SceneDto : EntityDto<string>
    {
        /// <summary>
        /// 场景名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string SceneCategory { get; set; }

        /// <summary>
        /// 业务类型名称
        /// </summary>
        public string SceneCategoryName { get; set; }

        /// <summary>
        /// 场景标签
        /// </summary>
        public string SceneTag { get; set; }

        /// <summary>
        /// 场景描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 场景类型
        /// </summary>
        public int SceneType { get; set; }

        /// <summary>
        /// 变量信息
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// 引导编号列表
        /// </summary>
        public string GuideNos { get; set; }

        /// <summary>
        /// 引导名称集合
        /// </summary>
        public string GuideNames { get; set; }

    }

}
