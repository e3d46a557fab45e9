using Abp.AutoMapper;
using IwbZero.AppServiceBase;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeLib.EnvironResource.Dto
{
    #region EnvironResourceCreateDto
    /// <summary>
    /// 实体DTO：EnvironResourceCreateDto
    /// Date:2021-05-08 16:52:28
    /// </summary>
    [AutoMapTo(typeof(EnvironResourceInfo))]
    public class EnvironResourceCreateDto : IwbEntityDto
    {
        /// <summary>
        /// 资源名称
        /// ColumnType:string(50 as default)
        /// ColumnDescription:资源名称
        /// </summary>
        [StringLength(50)]
        public string ResourceName { get; set; }

        /// <summary>
        /// 资源类型:1本地图片，2视频网络图片，4视频本地，9文件
        /// ColumnType:int
        /// ColumnDescription:资源类型:1本地图片，2视频网络图片，4视频本地，9文件
        /// </summary>
        public int ResourceType { get; set; }

        /// <summary>
        /// 资源文件的相对路径
        /// ColumnType:string(500 as default)
        /// ColumnDescription:资源文件的相对路径
        /// </summary>
        [StringLength(500)]
        public string ResourcePath { get; set; }

        /// <summary>
        /// 描述
        /// ColumnType:string(500 as default)
        /// ColumnDescription:描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 编码
        /// ColumnType:string(20 as default)
        /// ColumnDescription:编码
        /// </summary>
        [StringLength(20)]
        public string MessageCode { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件后缀
        /// </summary>
        public string FileExt { get; set; }
        /// <summary>
        /// 文件Base64
        /// </summary>
        public string FileInfo { get; set; }
    }

    #endregion
}
