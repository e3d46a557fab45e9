/*
 * Turns a colon-separated variable string into Id, Type and Value, and writes them back as a
 * bracketed, colon-joined string.
 */
using IwbZero.ToolCommon.StringModel;


namespace WePlatform.WeLib.Scene.Dto
{
    public class VariableDto
    {
        public VariableDto()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public VariableDto(string variable)
        {
            // Parts are assigned in order. With two elements, only Id and Type are set and Value
            // stays null. With an empty array, all three stay null.
            var sArray = StringHelper.StrToArray(variable, ":");
            if (sArray.Length >= 1)
                Id = sArray[0];
            if (sArray.Length >= 2)
                Type = sArray[1];
            if (sArray.Length >= 3)
                Value = sArray[2];
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 字符串
        /// </summary>
        public override string ToString()
        {
            // Null parts concatenate as empty text. For example, Id "v1", Type "2" and a null
            // Value give "[v1:2:]".
            return "[" + Id + ":" + Type + ":" + Value + "]";
        }
    }
}
