// Stand-in for the drill engine's shared library (WeEngine), written from its callers.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WeEngine.ModelInfo
{
    /// <summary>
    /// What every node of a package tree carries. Path joins the numbers from the package down
    /// with "_" (for example "P_R1_SBF1"), and ParentPath is the parent's Path.
    /// </summary>
    public abstract class NodeModel
    {
        public string Id { get; set; }

        public string No { get; set; }

        public string Name { get; set; }

        public string SceneCategory { get; set; }

        public string Path { get; set; }

        public string ParentPath { get; set; }
    }

    /// <summary>
    /// A round of the package.
    /// </summary>
    public class RoundModel : NodeModel
    {
        public int RoundIndex { get; set; }

        public decimal RoundFullScore { get; set; }

        public decimal ControlRate { get; set; }

        public int SceneCount { get; set; }

        public List<BlockModel> Children { get; set; }
    }

    /// <summary>
    /// A block of a round. FlowNos and FlowNames hold the comma-joined ids and names of its flows.
    /// </summary>
    public class BlockModel : NodeModel
    {
        public string FlowNos { get; set; }

        public string FlowNames { get; set; }

        public List<SceneFlowModel> Children { get; set; }
    }

    /// <summary>
    /// A scene flow placed in a block.
    /// </summary>
    public class SceneFlowModel : NodeModel
    {
        public List<FlowModel> Children { get; set; }
    }

    /// <summary>
    /// A node of a scene flow: the scenes it shows and the nodes that follow it.
    /// </summary>
    public class FlowModel : NodeModel
    {
        public List<FlowModel> Children { get; set; }

        public List<SceneModel> SceneInfos { get; set; }
    }

    /// <summary>
    /// A scene with the behaviours expected in it. BehaviorNos is the comma-joined ids of those
    /// behaviours.
    /// </summary>
    public class SceneModel : NodeModel
    {
        [IgnoreDataMember]
        public string _description;

        public string SceneTag { get; set; }

        public int SceneType { get; set; }

        public string Description
        {
            get => _description;
            set => _description = value;
        }

        public string BehaviorNos => string.Join(",", Children?.Select(a => a.Id) ?? Enumerable.Empty<string>());

        public List<BehaviorModel> Children { get; set; }
    }

    /// <summary>
    /// An expected behaviour of a scene and the score it weighs.
    /// </summary>
    public class BehaviorModel : NodeModel
    {
        public string Description { get; set; }

        public decimal Weights { get; set; }
    }

    /// <summary>
    /// A guide (prompt) used by a package.
    /// </summary>
    public class GuideModel
    {
        public string Id { get; set; }

        public string No { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// An environment resource used by a package.
    /// </summary>
    public class EnvironResourceModel
    {
        public string Id { get; set; }

        public string No { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// A role taking part in a package.
    /// </summary>
    public class RoleModel
    {
        public string Id { get; set; }

        public string No { get; set; }

        public string Name { get; set; }
    }
}
