using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;

namespace WePlatform.WeLib.EnvironResource
{
    /// <summary>
    /// 环境资源
    /// </summary>
    [Table("EnvironResource")]
    public class EnvironResourceInfo : Entity<string>
    {
        /// <summary>
        /// 资源名称
        /// </summary>
        [StringLength(50)]
        public string ResourceName { get; set; }

        /// <summary>
        /// 资源类型:1本地图片，2视频网络图片，4视频本地，9文件
        /// </summary>
        public int ResourceType { get; set; }

        /// <summary>
        /// 资源文件的相对路径
        /// </summary>
        [StringLength(500)]
        public string ResourcePath { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [StringLength(20)]
        public string MessageCode { get; set; }
    }
}
