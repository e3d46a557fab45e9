/*
 * Groups everything for a package detail view: the package record, its roles, the assessed role
 * names, and the lists of flow, scene, behavior, guide, environment resource and engine component
 * models.
 */
using System.Collections.Generic;
using WeEngine.CommonDto.WeInfo;
using WeEngine.ModelInfo;
using WeEngine.ComponentInfo;

namespace WePlatform.WeLib.Package.Dto
{
    public class PackageDetailDto
    {
        public string PackageNo { get; set; }
        public PackageDto Detail { get; set; }
        public List<WeRoleDto> AllRoles { get; set; }
        public string AssessRoleNames { get; set; }
        public List<SceneFlowModel> Flows { get; set; }
        public List<SceneModel> Scenes { get; set; }
        public List<BehaviorModel> Behaviors { get; set; }
        public List<GuideModel> Guides { get; set; }
        public List<EnvironResourceModel> EnvironResources { get; set; }
        public List<EngineComponent> Components { get; set; }
    }
}
