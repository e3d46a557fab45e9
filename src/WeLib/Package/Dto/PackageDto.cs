using Abp;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using Abp.RealTime;
using AutoMapper.Configuration.Annotations;

using IwbZero.AppServiceBase;

namespace WePlatform.WeLib.Package.Dto
{
    /// <summary>
    /// Maps both ways with PackageInfo. Members marked Ignore are left out of that mapping and are
    /// filled from the engine template looked up by EngineModelNo.
    /// </summary>
    [AutoMapFrom(typeof(PackageInfo))]
    [AutoMapTo(typeof(PackageInfo))]
    public class PackageDto : EntityDto<string>
    {
        /// <summary>
        /// 想定包名称
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// 场景类别
        /// </summary>
        public string SceneCategory { get; set; }

        /// <summary>
        /// 场景类别
        /// </summary>
        public string SceneCategoryName { get; set; }

        /// <summary>
        /// 想定引擎模型标识
        /// </summary>
        public string EngineModelNo { get; set; }

        /// <summary>
        /// 评估模型标识
        /// </summary>
        public string EvalModelNo { get; set; }

        /// <summary>
        /// 主编
        /// </summary>
        public string MasterPlanner { get; set; }

        /// <summary>
        /// 编者
        /// </summary>
        public string Planner { get; set; }

        /// <summary>
        /// 想定基础信息(JSON格式)
        /// </summary>
        public string ContentInfo { get; set; }

        /// <summary>
        /// 想定状态
        /// </summary>
        public int PackageState { get; set; }

        /// <summary>
        /// 变量
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// 引擎组件信息
        /// </summary>
        public string ComponentInfo { get; set; }

        /// <summary>
        /// 考核角色
        /// </summary>
        public string AssessRoleNames { get; set; }

        /// <summary>
        /// 考核角色
        /// </summary>
        public string AssessRoleNos { get; set; }

        /// <summary>
        /// 是否自动考核
        /// </summary>
        public bool AssessAuto { get; set; }

        /// <summary>
        /// 想定模板名称 想定模板中通过EngineModelNo获得
        /// </summary>
        [Ignore]
        public string EngineModelName { get; set; }

        /// <summary>
        /// 想定模板类型 想定模板中通过EngineModelNo获得
        /// </summary>
        [Ignore]
        public int EngineModelType { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
