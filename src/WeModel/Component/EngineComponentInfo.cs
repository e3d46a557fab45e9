using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeModel.Component
{
    /// <summary>
    /// 推演引擎事务组件
    /// </summary>
    [Table("EngineComponent")]
    public class EngineComponentInfo : Entity<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        [StringLength(1000)]
        public string Parameters { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 组件脚本
        /// </summary>
        public string ComponentScript { get; set; }

        /// <summary>
        /// 组件类
        /// </summary>
        [StringLength(100)]
        public string ComponentClass { get; set; }

        /// <summary>
        /// 组件库
        /// </summary>
        [StringLength(100)]
        public string ComponentLib { get; set; }

        /// <summary>
        /// 注册键
        /// </summary>
        [StringLength(100)]
        public string RegisterKey { get; set; }
    }
}
