using System;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Model;
using WePlatform.WeModel.Model.Dto;

namespace WePlatform.WeModel.Model.Dto
{
    /// <summary>
    /// 实例类：列表存储模型信息类
    /// </summary>
    [AutoMapFrom(typeof(EngineModelInfo))]
    [AutoMapTo(typeof(EngineModelInfo))]
    public class EngineModelDto : EntityDto<string>
    {

        /// <summary>
        /// 模型名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 模型版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 模型类型
        /// </summary>
        public int ModelType { get; set; }

        /// <summary>
        /// 所属模型引擎
        /// </summary>
        public string EngineNo { get; set; }

        /// <summary>
        /// 引擎名称
        /// </summary>
        public string EngineName { get; set; }
    }
}
