// Stand-in for the maker's framework (IwbZero), written from its callers: one system setting row.
using System.ComponentModel.DataAnnotations;
using Abp.Domain.Entities;

namespace IwbZero.Authorization.Base.SystemInfo
{
    public class SysSetting : Entity<long>
    {
        /// <summary>The tenant the value is for; null for the application's value.</summary>
        public virtual int? TenantId { get; set; }

        /// <summary>The user the value is for; null for the application's or the tenant's value.</summary>
        public virtual long? UserId { get; set; }

        [Required]
        [StringLength(256)]
        public virtual string Name { get; set; }

        public virtual string Value { get; set; }

        [StringLength(50)]
        public virtual string DisplayName { get; set; }

        public virtual int? Type { get; set; }

        [StringLength(500)]
        public virtual string Description { get; set; }

        [StringLength(500)]
        public virtual string Remark { get; set; }
    }
}
