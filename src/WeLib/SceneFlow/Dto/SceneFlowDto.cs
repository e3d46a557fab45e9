using Abp.Application.Services.Dto;
using Abp.AutoMapper;


namespace WePlatform.WeLib.SceneFlow.Dto
{
    /// <summary>
    /// Mapped both ways with SceneFlowInfo. Copy maps an entity into this DTO and back, so a member
    /// left off here is lost from copies.
    /// </summary>
    [AutoMapTo(typeof(SceneFlowInfo))]
    [AutoMapFrom(typeof(SceneFlowInfo))]
    public class SceneFlowDto : EntityDto<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// 分类编号
        /// </summary>
        public string SceneCategory { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string SceneCategoryName { get; set; }

        /// <summary>
        /// 固化状态
        /// </summary>
        public int SceneFlowState { get; set; }

        /// <summary>
        /// 变量ID:变量（课件/情景/步骤）类型:变量值
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// 内容信息【存储当前情景流对应的情景编排的完整数据信息！】
        /// </summary>
        public string ContentInfo { get; set; }

        /// <summary>
        /// 构件信息列表。
        /// </summary>
        public string ComponentInfo { get; set; }
    }

}
