/*
 * Holds the editable fields of a scene flow, keyed by a string id, and maps them onto
 * SceneFlowInfo, with length limits declared for data-annotation validation.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System;
using System.ComponentModel.DataAnnotations;


namespace WePlatform.WeLib.SceneFlow.Dto
{
    [AutoMapTo(typeof(SceneFlowInfo))]
    public class SceneFlowUpdateDto : EntityDto<string>
    {
        [StringLength(50)]
        public string FlowName { get; set; }

        [StringLength(128)]
        public string SceneCategory { get; set; }

        public string SceneCategoryName {  get; set; }

        /// <summary>
        /// Int32.MaxValue sets no practical length cap here or on ComponentInfo below.
        /// </summary>
        [StringLength(Int32.MaxValue)]
        public string ContentInfo { get; set; }

        [StringLength(500)]
        public string Variable { get; set; }

        [MaxLength(Int32.MaxValue)]
        public string ComponentInfo { get; set; }
    }
}
