/*
 * Maps one row of the EngineModel table. The row holds name, version and description strings
 * capped by StringLength, an integer model type and the key of the engine it belongs to. The
 * engine itself is reached through a navigation property, and its name is exposed read-only.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeModel.Engine;

namespace WePlatform.WeModel.Model
{
    /// <summary>
    /// 推演模型（想定模板）
    /// </summary>
    [Table("EngineModel")]
    public class EngineModelInfo : Entity<string>
    {
        /// <summary>
        /// 模型名称
        /// </summary>
        [StringLength(50)]
        public string ModelName { get; set; }

        /// <summary>
        /// 模型版本
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 模型类型
        /// </summary>
        public int ModelType { get; set; }

        /// <summary>
        /// 所属模型引擎
        /// </summary>
        [StringLength(128)]
        public string EngineNo { get; set; }

        /// <summary>
        /// ForeignKey ties this navigation to EngineNo, so EF fills it from the engine row with
        /// that key. Being virtual lets the lazy-loading proxies set up in WePlatformWebModule load
        /// it on first read. EngineName is null when EngineNo is null or matches no engine.
        /// </summary>
        [ForeignKey("EngineNo")]
        public virtual EngineInfo EngineInfo { get; set; }

        /// <summary>
        /// 引擎名称
        /// </summary>
        [NotMapped]
        public string EngineName => EngineInfo?.EngineName;
    }
}
