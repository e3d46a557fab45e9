/*
 * Holds one behavior attached to a scene: its evaluation type, its scoring weight and its type
 * number and name. It maps both to and from the scene behavior entity.
 */
using Abp.AutoMapper;


namespace WePlatform.WeLib.Scene.Dto
{
    [AutoMapTo(typeof(SceneBehaviorInfo))]
    [AutoMapFrom(typeof(SceneBehaviorInfo))]
    public class SceneBehaviorDto
    {
        public string BehaviorNo { get; set; }

        /// <summary>
        /// Number of the scene that owns this behavior.
        /// </summary>
        public string SceneNo { get; set; }

        /// <summary>
        /// 行为评定
        /// </summary>
        public int BehaviorEvalType { get; set; }

        /// <summary>
        /// 行为对应的评分的权重
        /// </summary>
        public decimal BehaviorWeight { get; set; }

        public string BehaviorName { get; set; }

        public string BehaviorTypeNo { get; set; }

        public string BehaviorTypeName { get; set; }

    }

}
