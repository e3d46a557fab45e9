using Abp.AutoMapper;
using WeEngine.CommonDto.WeInfo;

namespace WePlatform.WeLib.Package.Dto
{
    /// <summary>
    /// Defines the <see cref="PackageXmlDto" />
    /// </summary>
    [AutoMapFrom(typeof(PackageXmlInfo))]
    [AutoMapTo(typeof(PackageXmlInfo))]
    public class PackageXmlDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageXmlDto"/> class.
        /// </summary>
        public PackageXmlDto()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageXmlDto"/> class.
        /// </summary>
        public PackageXmlDto(WePackageXmlDto dto)
        {
            // Copies every XML part and the role string one to one from the engine DTO. A null dto
            // throws NullReferenceException here. Any new part must be added both here and as a
            // property below.
            PackageNo = dto.PackageNo;
            PackageXml = dto.PackageXml;
            FlowXml = dto.FlowXml;
            SceneXml = dto.SceneXml;
            BehaviorXml = dto.BehaviorXml;
            GuideXml = dto.GuideXml;
            EnvironResourceXml = dto.EnvironResourceXml;
            ComponentXml = dto.ComponentXml;
            AllRoles = dto.AllRoles;
        }
        /// <summary>
        /// Gets or sets the PackageNo
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// Gets or sets the PackageXml
        /// </summary>
        public string PackageXml { get; set; }
        /// <summary>
        /// Gets or sets the FlowXml
        /// </summary>
        public string FlowXml { get; set; }
        /// <summary>
        /// Gets or sets the SceneXml
        /// </summary>
        public string SceneXml { get; set; }
        /// <summary>
        /// Gets or sets the BehaviorXml
        /// </summary>
        public string BehaviorXml { get; set; }
        /// <summary>
        /// Gets or sets the GuideXml
        /// </summary>
        public string GuideXml { get; set; }
        /// <summary>
        /// Gets or sets the EnvironResourceXml
        /// </summary>
        public string EnvironResourceXml { get; set; }
        /// <summary>
        /// Gets or sets the ComponentXml
        /// </summary>
        public string ComponentXml { get; set; }
        /// <summary>
        /// Gets or sets the AllRoles
        /// </summary>
        public string AllRoles { get; set; }

    }
}
