/*
 * Carries the input for creating a behaviour role and maps onto BehaviorRoleInfo, with
 * data-annotation length limits on each text column.
 */
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using AutoMapper.Configuration.Annotations;
using IwbZero.AppServiceBase;

namespace WePlatform.WeBase.BehaviorRole.Dto
{
    [AutoMapTo(typeof(BehaviorRoleInfo))]
    public class BehaviorRoleCreateDto : IwbEntityDto
    {
        #region Columns

        /// <summary>
        /// Nullable here, unlike the other two DTOs, and AutoMapper's Ignore leaves it out of
        /// mapping.
        /// </summary>
        [Ignore]
        public int? RelateNo { get; set; }

        [StringLength(50)]
        public string RoleName { get; set; }

        [StringLength(500)]
        public string Description { get; set; }

        [StringLength(128)]
        public string SceneCategory { get; set; }

        #endregion Columns
    }
}
