/*
 * Input for a new SysSetting row. Value has no length limit here, and TenantId and UserId are
 * absent; Create sets the tenant from the session.
 */
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using IwbZero.Authorization.Base.SystemInfo;

namespace WePlatform.BaseSystem.Settings.Dto
{
    [AutoMapTo(typeof(SysSetting))]
    public class SettingCreateDto
    {
        [Required]
        [StringLength(256)]
        public string Name { get; set; }

        public string Value { get; set; }

        [StringLength(50)]
        public string DisplayName { get; set; }

        public int? Type { get; set; }

        [StringLength(500)]
        public string Description { get; set; }

        [StringLength(500)]
        public string Remark { get; set; }
    }
}
