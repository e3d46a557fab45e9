using System.Collections.Generic;

namespace WePlatform.DataCenter.SjPackage.Dto
{
    /// <summary>
    /// Export shape of a package with its scenes. It has no logic, and every field is filled by the
    /// caller.
    /// </summary>
    public class SjExportPackage
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 环境类型号
        /// </summary>
        public string CategoryNo { get; set; }

        /// <summary>
        /// 初步故障信息
        ///</summary>
        public string InitFaultInfo { get; set; }

        /// <summary>
        /// 场景
        /// </summary>
        public List<SjExportScene> SceneList { get; set; }
    }

    /// <summary>
    /// One assessment item of a package. StandardTotalScore is decimal, so scores are kept without
    /// rounding.
    /// </summary>
    public class SjExportScene
    {
        /// <summary>
        /// 场景编号
        ///</summary>
        public string SceneNo { get; set; }
        /// <summary>
        /// 考核题目
        /// </summary>
        public string Question { get; set; }
        /// <summary>
        /// 考核标准-考核内容
        /// </summary>
        public string Section { get; set; }
        /// <summary>
        /// 考核标准-评分细则
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 标准答案
        /// </summary>
        public string CorrectAnswer { get; set; }
        /// <summary>
        /// 标准分
        /// </summary>
        public decimal StandardTotalScore { get; set; }
    }
}
