/*
 * Carries edits to an existing behaviour role, found by the string Id from EntityDto, and maps
 * them onto BehaviorRoleInfo with the create DTO's limits.
 */
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;
using AutoMapper.Configuration.Annotations;
using IwbZero.AppServiceBase;

namespace WePlatform.WeBase.BehaviorRole.Dto
{
    [AutoMapTo(typeof(BehaviorRoleInfo))]
    public class BehaviorRoleUpdateDto : EntityDto<string>
    {
        #region Columns

        /// <summary>
        /// Not nullable here, so an omitted value binds as 0, and Ignore keeps it out of mapping.
        /// </summary>
        [Ignore]
        public int RelateNo { get; set; }

        [StringLength(50)]
        public string RoleName { get; set; }

        [StringLength(500)]
        public string Description { get; set; }

        [StringLength(128)]
        public string SceneCategory { get; set; }

        #endregion Columns
    }
}
