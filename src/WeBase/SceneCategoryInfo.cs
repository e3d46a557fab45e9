using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeBase
{
    /// <summary>
    /// 场景类别（树）
    /// </summary>
    [Table("SceneCategory")]
    public class SceneCategoryInfo : Entity<string>
    {
        /// <summary>
        /// 父类
        /// </summary>
        [StringLength(128)]
        public string ParentNo { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        [StringLength(50)]
        public string CategoryName { get; set; }

        /// <summary>
        /// 类别路径（祖先编号与本编号，逗号分隔）
        /// </summary>
        [StringLength(500)]
        public string CategoryPath { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }
    }
}
