/*
 * Input for creating a scene flow, with data-annotation length limits, mapped onto the scene flow
 * entity. The service's Create overwrites Id and SceneFlowState before saving, so client values
 * for those two are discarded.
 */
using Abp.AutoMapper;
using System.ComponentModel.DataAnnotations;
using IwbZero.AppServiceBase;


namespace WePlatform.WeLib.SceneFlow.Dto
{
    /// <summary>
    /// Maps only towards the entity. The limit 2147483647 is int.MaxValue, which leaves ContentInfo
    /// and ComponentInfo effectively unbounded.
    /// </summary>
    [AutoMapTo(typeof(SceneFlowInfo))]
    public class SceneFlowCreateDto : IwbEntityDto
    {
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string FlowName { get; set; }

        /// <summary>
        /// 分类编号
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string SceneCategoryName { get; set; }

        /// <summary>
        /// 内容信息【存储当前情景流对应的情景编排的完整数据信息！】
        /// </summary>
        [StringLength(2147483647)]
        public string ContentInfo { get; set; }

        /// <summary>
        /// 固化状态
        /// </summary>
        public int? SceneFlowState { get; set; }

        /// <summary>
        /// 变量ID:变量（课件/情景/步骤）类型:变量值
        /// </summary>
        [StringLength(500)]
        public string Variable { get; set; }

        /// <summary>
        /// 构件信息列表。
        /// </summary>
        [MaxLength(2147483647)]
        public string ComponentInfo { get; set; }
    }

}
