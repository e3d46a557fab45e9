/*
 * Display enums whose Description attributes hold the label text; entities store the numbers as
 * plain ints, e.g. GuideInfo.GuideType.
 */
using System.ComponentModel;

namespace WePlatform
{
    /// <summary>
    /// 提示引导类型
    /// </summary>
    public enum GuideType
    {
        [Description("提示")] Prompt = 1,
        [Description("引导")] Guide = 2
    }

    /// <summary>
    /// 模型类型
    /// </summary>
    public enum EngineModelType
    {
        [Description("演化推演")] Evolution = 1,
        [Description("非演化推演")] NonEvolution = 2
    }

    /// <summary>
    /// 评估指标数据类型
    /// </summary>
    public enum EvalTargetType
    {
        [Description("数值")] Number = 1,
        [Description("文本")] Text = 2,
        [Description("是否")] YesNo = 3
    }

    /// <summary>
    /// 资源类型:1本地图片，2视频网络图片，4视频本地，9文件
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// The values are 1, 2, 4 and 9, not consecutive, so a stored int such as 3 matches no
        /// member.
        /// </summary>
        [Description("本地图片")] LocalImage = 1,
        [Description("视频网络图片")] NetworkImage = 2,
        [Description("视频本地")] LocalVideo = 4,
        [Description("文件")] File = 9
    }
}
