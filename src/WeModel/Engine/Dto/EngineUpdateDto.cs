/*
 * Input for editing an engine. The string Id picks the record, and the same length limits as
 * creation apply before mapping onto EngineInfo. RunnerClassName is not among its fields.
 */
using System;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;

namespace WePlatform.WeModel.Engine.Dto
{
    [AutoMapTo(typeof(EngineInfo))]
    public class EngineUpdateDto : EntityDto<string>
    {
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string EngineName { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string Version { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string Description { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string EngineTypeName { get; set; }
    }
}
