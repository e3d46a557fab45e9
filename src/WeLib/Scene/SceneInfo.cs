using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeBase;

namespace WePlatform.WeLib.Scene
{
    /// <summary>
    /// 情景
    /// </summary>
    [Table("Scene")]
    public class SceneInfo : Entity<string>
    {
        /// <summary>
        /// 场景名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 业务类型（场景类别编号）
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }

        /// <summary>
        /// 场景标签
        /// </summary>
        [StringLength(200)]
        public string SceneTag { get; set; }

        /// <summary>
        /// 场景描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 场景类型
        /// </summary>
        public int SceneType { get; set; }

        /// <summary>
        /// 变量信息
        /// </summary>
        public string Variable { get; set; }

        /// <summary>
        /// 引导编号列表（逗号分隔）
        /// </summary>
        public string GuideNos { get; set; }

        /// <summary>
        /// 引导名称集合
        /// </summary>
        public string GuideNames { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        [ForeignKey("SceneCategory")]
        public virtual SceneCategoryInfo SceneCategoryInfo { get; set; }

        /// <summary>
        /// 业务类型名称
        /// </summary>
        [NotMapped]
        public string SceneCategoryName => SceneCategoryInfo?.CategoryName;
    }
}
