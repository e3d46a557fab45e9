using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace WePlatform.WeLib.Scene.Dto
{
    /// <summary>
    /// Mapped only toward SceneInfo. Unlike SceneCreateDto, the Id comes from the caller through
    /// EntityDto&lt;string&gt;. The same length limits as on create apply.
    /// </summary>
    [AutoMapTo(typeof(SceneInfo))]
    public class SceneUpdateDto : EntityDto<string>
    {
        /// <summary>
        /// 场景名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }

        /// <summary>
        /// 场景标签
        /// </summary>
        [StringLength(200)]
        public string SceneTag { get; set; }

        /// <summary>
        /// 场景描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 环境资源编号
        /// </summary>
        public List<string> EnvironResourceNos { get; set; }

        /// <summary>
        /// 变量信息
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// 引导编号列表
        /// </summary>
        public string GuideNos { get; set; }

        /// <summary>
        /// 场景类型
        /// </summary>
        public int SceneType { get; set; }

        /// <summary>
        /// 行为信息
        /// </summary>
        public List<SceneBehaviorDto> SceneBehaviors { get; set; }

        /// <summary>
        /// 变量信息
        /// </summary>
        public List<VariableDto> Variables { get; set; }
    }

}
