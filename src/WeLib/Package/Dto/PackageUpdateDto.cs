/*
 * Input for editing a package; it is AutoMapped onto PackageInfo, and its StringLength limits are
 * checked against the incoming values.
 */
using System.ComponentModel.DataAnnotations;

using Abp;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using Abp.RealTime;
using AutoMapper.Configuration.Annotations;

using IwbZero.AppServiceBase;
using IwbZero.Extension;

namespace WePlatform.WeLib.Package.Dto
{
    /// <summary>
    /// Only AutoMapTo is declared, so this type maps into the entity and never from it. It has no
    /// PackageState, AssessRoleNames, AssessRoleNos or AssessAuto members, so an update carries no
    /// values for them. SceneCategoryName, EngineModelNo and EvalModelNo have no length limit.
    /// </summary>
    [AutoMapTo(typeof(PackageInfo))]
    public class PackageUpdateDto : EntityDto<string>
    {
        /// <summary>
        /// 想定包名称
        /// </summary>
        [StringLength(50)]
        public string PackageName { get; set; }

        /// <summary>
        /// 场景类别
        /// </summary>
        [StringLength(128)]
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
        [StringLength(50)]
        public string MasterPlanner { get; set; }

        /// <summary>
        /// 编者
        /// </summary>
        [StringLength(500)]
        public string Planner { get; set; }

        /// <summary>
        /// 想定基础信息(JSON格式)
        /// </summary>
        [StringLength(int.MaxValue)]
        public string ContentInfo { get; set; }
        
        /// <summary>
        /// 变量
        /// </summary>
        [StringLength(500)]
        public string Variable { get; set; }

        /// <summary>
        /// 引擎组件信息
        /// </summary>
        [StringLength(int.MaxValue)]
        public string ComponentInfo { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(2000)]
        public string Description { get; set; }
    }
}
