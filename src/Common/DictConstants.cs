namespace WePlatform.Common
{
    /// <summary>
    /// 字典常量
    /// </summary>
    public static class DictConstants
    {
        /// <summary>
        /// 固化状态
        /// </summary>
        public enum IsSolidified
        {
            /// <summary>已固化</summary>
            Solidified = 2
        }
    }
}
