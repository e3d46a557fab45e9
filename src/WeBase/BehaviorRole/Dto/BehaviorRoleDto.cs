/*
 * A two-way mapped view of a BehaviorRoleInfo keyed by a string Id, with two members kept out of
 * mapping by Ignore.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using AutoMapper.Configuration.Annotations;
using IwbZero.AppServiceBase;

namespace WePlatform.WeBase.BehaviorRole.Dto
{
    [AutoMapTo(typeof(BehaviorRoleInfo)),AutoMapFrom(typeof(BehaviorRoleInfo))]
    public class BehaviorRoleDto : EntityDto<string>
    {

        #region Columns

        [Ignore]
        public int RelateNo { get; set; }

        public string RoleName { get; set; }

        public string Description { get; set; }

        public string SceneCategory { get; set; }

        /// <summary>
        /// Not mapped, so it stays null unless set separately after mapping, as a display label for
        /// SceneCategory.
        /// </summary>
        [Ignore]
        public string SceneCategoryName { get; set; }
        #endregion Columns
    }
}
