// Stand-in for the drill engine's shared library (WeEngine), written from its callers.
using System.Collections.Generic;
using WeEngine.ModelInfo;

namespace WeEngine.CommonDto.WeInfo
{
    /// <summary>
    /// A solidified package as the engine sees it.
    /// </summary>
    public class WePackageDto
    {
        public string Id { get; set; }

        public string PackageName { get; set; }

        public string SceneCategory { get; set; }

        public string SceneCategoryName { get; set; }

        public string EngineModelNo { get; set; }

        public string EngineModelName { get; set; }

        public int EngineModelType { get; set; }

        public string Variable { get; set; }

        public string AssessRoleNames { get; set; }

        public bool AssessAuto { get; set; }

        public List<WeRoleDto> AllRoles { get; set; }
    }

    /// <summary>
    /// The XML parts of a package, as made by <see cref="PackageModel.Package2Xml"/>.
    /// </summary>
    public class WePackageXmlDto
    {
        public string PackageNo { get; set; }

        public string PackageXml { get; set; }

        public string FlowXml { get; set; }

        public string SceneXml { get; set; }

        public string BehaviorXml { get; set; }

        public string GuideXml { get; set; }

        public string EnvironResourceXml { get; set; }

        public string ComponentXml { get; set; }

        public string AllRoles { get; set; }
    }

    /// <summary>
    /// A solidified package with the scenes, behaviours, guides and resources it holds.
    /// </summary>
    public class WePackageDetailDto
    {
        public string PackageNo { get; set; }

        public string AssessRoleNames { get; set; }

        public string AllRoleNames { get; set; }

        public WePackageDto Detail { get; set; }

        public List<SceneModel> Scenes { get; set; }

        public List<BehaviorModel> Behaviors { get; set; }

        public List<GuideModel> Guides { get; set; }

        public List<EnvironResourceModel> EnvironResources { get; set; }
    }

    /// <summary>
    /// A role taking part in a package. ToString gives the role name.
    /// </summary>
    public class WeRoleDto
    {
        public string Id { get; set; }

        public string RoleName { get; set; }

        public override string ToString()
        {
            return RoleName;
        }
    }
}
