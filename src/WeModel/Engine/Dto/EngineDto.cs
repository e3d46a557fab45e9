/*
 * Engine read model mapped to and from EngineInfo. RunnerClassName appears only here, so neither
 * the create nor the update input sets it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;

namespace WePlatform.WeModel.Engine.Dto
{
    [AutoMapTo(typeof(EngineInfo))]
    [AutoMapFrom(typeof(EngineInfo))]
    public class EngineDto : EntityDto<string>
    {
        public string EngineName { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string RunnerClassName { get; set; }
        public string EngineTypeName { get; set; }
    }
}
