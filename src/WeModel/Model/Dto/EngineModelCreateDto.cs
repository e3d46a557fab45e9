using System;
using Abp.AutoMapper;
using System.ComponentModel.DataAnnotations;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Model;
using WePlatform.WeModel.Model.Dto;

namespace WePlatform.WeModel.Model.Dto
{
    /// <summary>
    /// 实例类：模型信息创建类
    /// </summary>
    [AutoMapTo(typeof(EngineModelInfo))]
    public class EngineModelCreateDto : IwbEntityDto
    {

        /// <summary>
        /// 模型名称
        /// </summary>
        [StringLength(50)]
        public string ModelName { get; set; }

        /// <summary>
        /// 模型版本
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 模型类型
        /// </summary>
        public int ModelType { get; set; }

        /// <summary>
        /// 所属模型引擎
        /// </summary>
        [StringLength(128)]
        public string EngineNo { get; set; }
    }
}
