namespace WePlatform
{
    /// <summary>
    /// 数据记录种类：记录编号按种类发放，关联表的 RelatedType 也取此值
    /// </summary>
    public enum DataLibType
    {
        /// <summary>场景类别</summary>
        SceneCategory = 1,

        /// <summary>行为角色</summary>
        BehaviorRole = 2,

        /// <summary>情景</summary>
        Scene = 3,

        /// <summary>行为</summary>
        Behavior = 4,

        /// <summary>情景流</summary>
        SceneFlow = 5,

        /// <summary>情景流（情景流库维护）</summary>
        We_Lib = 6,

        /// <summary>引导提示</summary>
        GuidePromptInfo = 7,

        /// <summary>知识</summary>
        KnowledgeInfo = 8,

        /// <summary>应急预案</summary>
        预案信息表 = 9,

        /// <summary>应急物资</summary>
        ResourceLibGuide = 10,

        /// <summary>方案包</summary>
        ProjectPackage = 11,

        /// <summary>推演引擎</summary>
        EngineMg = 12,

        /// <summary>推演模型</summary>
        EngineModelInfo = 13,

        /// <summary>事务组件</summary>
        EngineComponentMg = 14,

        /// <summary>评估模型</summary>
        EvalModel = 15,

        /// <summary>评估指标</summary>
        EvalTarget = 16,

        /// <summary>评估报告模板</summary>
        EvalReportTemplate = 17,

        /// <summary>环境资源</summary>
        EnvironResource = 18
    }
}
