using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeModel.Engine
{
    /// <summary>
    /// 推演引擎
    /// </summary>
    [Table("Engine")]
    public class EngineInfo : Entity<string>
    {
        /// <summary>
        /// 引擎名称
        /// </summary>
        [StringLength(50)]
        public string EngineName { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 运行类名
        /// </summary>
        public string RunnerClassName { get; set; }

        /// <summary>
        /// 引擎类型名称
        /// </summary>
        [StringLength(50)]
        public string EngineTypeName { get; set; }
    }
}
