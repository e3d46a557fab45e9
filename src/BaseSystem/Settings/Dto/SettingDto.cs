/*
 * Mirrors a SysSetting entity with a long Id, mapped both to and from it by AutoMapper, and
 * carries no validation attributes.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using IwbZero.Authorization.Base.SystemInfo;
using System;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.BaseSystem.Settings.Dto
{
    [AutoMapTo(typeof(SysSetting))]
    [AutoMapFrom(typeof(SysSetting))]
    public class SettingDto : EntityDto<long>
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Nullable, so a setting can exist without any type value.
        /// </summary>
        public int? Type { get; set; }

        public string Description { get; set; }

        public string Remark { get; set; }
    }
}
