namespace WePlatform
{
    /// <summary>
    /// 情景流编辑状态
    /// </summary>
    public enum CurSceneFlowStateStatus
    {
        /// <summary>编辑中</summary>
        InEdit = 1,

        /// <summary>已固化确认</summary>
        Finish = 2
    }

    /// <summary>
    /// 情景流来源状态
    /// </summary>
    public enum SceneFlowStateType
    {
        /// <summary>由推演结果导入生成</summary>
        WeModelState = 3
    }

    /// <summary>
    /// 方案包状态（已固化为2，见 DictConstants.IsSolidified）
    /// </summary>
    public enum PackageStateType
    {
        /// <summary>编辑中</summary>
        InEdit = 1,

        /// <summary>由推演结果导入更新</summary>
        WeUpdateState = 3
    }

    /// <summary>
    /// 情景类型
    /// </summary>
    public enum SceneType
    {
        /// <summary>展示（题目）</summary>
        DisPlay = 1
    }

    /// <summary>
    /// 行为评定方式（存于 SceneBehaviorInfo.BehaviorEvalType）
    /// </summary>
    public enum EvalType
    {
        /// <summary>系统评定（按权重加分）</summary>
        System = 1
    }
}
