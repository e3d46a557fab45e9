using System;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;
using System.ComponentModel.DataAnnotations;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Model;
using WePlatform.WeModel.Model.Dto;

namespace WePlatform.WeModel.Model.Dto
{
    /// <summary>
    /// 实例类：模型信息更新类
    /// </summary>
    [AutoMapTo(typeof(EngineModelInfo))]
    public class EngineModelUpdateDto : EntityDto<string>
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

    }
}
