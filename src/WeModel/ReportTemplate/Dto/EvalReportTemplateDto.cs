/*
 * Read model for a report template, mapped both from and to EvalReportTemplateInfo with a string
 * Id; the service's GetAll, GetDto, GetDtoById and GetDtoByNo return it.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Abp.Auditing;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;

namespace WePlatform.WeModel.ReportTemplate.Dto
{
    /// <summary>
    /// Carries no length limits, unlike the create and update inputs.
    /// </summary>
    [AutoMapTo(typeof(EvalReportTemplateInfo))]
    [AutoMapFrom(typeof(EvalReportTemplateInfo))]
    public class EvalReportTemplateDto : EntityDto<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
