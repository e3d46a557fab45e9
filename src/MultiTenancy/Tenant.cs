/*
 * Tenant row in Sys_Tenants, keyed by int; StringLength caps TenancyName at 64 characters and Name
 * at 128.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.MultiTenancy
{
    /// <summary>
    /// 租户
    /// </summary>
    [Table("Sys_Tenants")]
    public class Tenant : Entity<int>
    {
        [StringLength(64)]
        public string TenancyName { get; set; }

        [StringLength(128)]
        public string Name { get; set; }
    }
}
