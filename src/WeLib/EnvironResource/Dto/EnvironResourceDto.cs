/*
 * Carries an environment resource to and from EnvironResourceInfo, keyed by a string Id; unlike
 * the create and update DTOs it has no file name, extension or Base64 content.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeLib.EnvironResource.Dto
{
    #region EnvironResourceDto
    /// <summary>
    /// EnvironResourceDto
    /// Date:2021-05-08 16:52:28
    /// </summary>
    [AutoMapTo(typeof(EnvironResourceInfo))]
    [AutoMapFrom(typeof(EnvironResourceInfo))]
    public class EnvironResourceDto : EntityDto<String>
    {
        public string ResourceName { get; set; }

        public int ResourceType { get; set; }

        /// <summary>
        /// Relative file path; here it has no StringLength check, unlike the 500-character limit in
        /// the create and update DTOs.
        /// </summary>
        public string ResourcePath { get; set; }

        public string Description { get; set; }

        public string MessageCode { get; set; }
    }

    #endregion
}
