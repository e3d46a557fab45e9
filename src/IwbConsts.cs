namespace WePlatform
{
    /// <summary>
    /// 固定编号
    /// </summary>
    public static class IwbConsts
    {
        /// <summary>
        /// 沙盘演练导入方案包的默认场景类别编号
        /// </summary>
        public const string SjShaPanCategoryNo = "SjShaPan";

        /// <summary>
        /// 非演化推演模型编号
        /// </summary>
        public const string NonEvolutionEngineModelNo = "NonEvolution";

        /// <summary>
        /// 默认评估模型编号
        /// </summary>
        public const string EvalModelNo = "DefaultEval";
    }
}
