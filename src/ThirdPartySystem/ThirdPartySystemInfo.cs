using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.ThirdPartySystem
{
    /// <summary>
    /// 第三方系统（消息客户端）
    /// </summary>
    [Table("ThirdPartySystem")]
    public class ThirdPartySystemInfo : Entity<string>
    {
        /// <summary>
        /// 应用Id
        /// </summary>
        [StringLength(128)]
        public string AppId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 密钥
        /// </summary>
        public string SecretKey { get; set; }

        /// <summary>
        /// 是否启用（未启用即锁定）
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// 过期日期（空为不过期）
        /// </summary>
        public DateTime? ExpiredDate { get; set; }

        /// <summary>
        /// 是否已在消息服务注册
        /// </summary>
        public bool IsRegistered { get; set; }
    }
}
