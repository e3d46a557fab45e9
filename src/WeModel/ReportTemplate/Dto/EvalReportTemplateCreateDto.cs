/*
 * Carries the name, version and description a caller supplies when creating a report template,
 * mapped onto EvalReportTemplateInfo; data annotation validation checks the length limits.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Abp.Auditing;
using Abp.AutoMapper;
using Abp.Domain.Entities;
using Abp.Application.Services.Dto; 

using IwbZero.AppServiceBase;

using WePlatform.WeModel;

namespace WePlatform.WeModel.ReportTemplate.Dto
{
    /// <summary>
    /// The Id inherited from IwbEntityDto is overwritten by the app service's Create before the
    /// entity is saved.
    /// </summary>
    [AutoMapTo(typeof(EvalReportTemplateInfo))]
    public class EvalReportTemplateCreateDto : IwbEntityDto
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
