/*
 * Input for editing an existing report template: the string Id picks the record, and the three
 * text fields, with their length limits, map onto EvalReportTemplateInfo.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Abp.Auditing;
using Abp.AutoMapper;
using Abp.Domain.Entities;
using Abp.Application.Services.Dto;

using WePlatform.WeModel;

namespace WePlatform.WeModel.ReportTemplate.Dto
{
    /// <summary>
    /// The service's Update passes this straight to UpdateEntity without altering the Id.
    /// </summary>
    [AutoMapTo(typeof(EvalReportTemplateInfo))]
    public class EvalReportTemplateUpdateDto : EntityDto<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 版本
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
