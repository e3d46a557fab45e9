/*
 * Maps only onto SysSetting, and its data annotations require a name and cap the lengths of the
 * text fields before the mapping runs.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using IwbZero.Authorization.Base.SystemInfo;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.BaseSystem.Settings.Dto
{
    [AutoMapTo(typeof(SysSetting))]
    public class SettingUpdateDto : EntityDto<long>
    {
        /// <summary>
        /// Required rejects a null name, and by default an empty or whitespace-only one too.
        /// </summary>
        [Required]
        [StringLength(256)]
        public virtual string Name { get; set; }

        /// <summary>
        /// The cap equals int.MaxValue, so in effect Value has no length limit.
        /// </summary>
        [StringLength(2147483647)]
        public virtual string Value { get; set; }

        [StringLength(50)]
        public virtual string DisplayName { get; set; }

        public virtual int? Type { get; set; }

        [StringLength(500)]
        public string Description { get; set; }

        [StringLength(500)]
        public string Remark { get; set; }
    }
}
