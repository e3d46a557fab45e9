using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.Guide
{
    /// <summary>
    /// 引导（提示）
    /// </summary>
    [Table("Guide")]
    public class GuideInfo : Entity<string>
    {
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 提示引导类型
        /// </summary>
        public int GuideType { get; set; }
    }
}
