namespace WePlatform.WeLib.Scene.Dto
{
    /// <summary>
    /// Has no mapping attributes; the file travels as three plain strings.
    /// </summary>
    public class UploadSceneDto
    {
        /// <summary>
        /// 文件信息
        /// </summary>
        public string ExcelInfo { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string ExcelName { get; set; }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string ExcelExt { get; set; }
    }
}
