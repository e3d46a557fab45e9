using System.Collections.Generic;
using Abp.Application.Services.Dto;
using WeEngine.CommonDto;
using WeEngine.ModelInfo;

namespace WePlatform.WeLib.Package.Dto
{
    /// <summary>
    /// Carries both the full role list and the assessed subset for one record. The subset is kept
    /// as flat strings in AssessRoleNos and AssessRoleNames, alongside the AssessAuto flag.
    /// </summary>
    public class AssessRoleDto : EntityDto<string>
    {
        /// <summary>
        /// All roles
        /// </summary>
        public List<RoleModel> AllRoles { get; set; }
        /// <summary>
        /// All role names
        /// </summary>
        public List<string> AllRoleNames { get; set; }

        /// <summary>
        /// Role numbers
        /// </summary>
        public string AssessRoleNos { get; set; }

        /// <summary>
        /// Assess roles
        /// </summary>
        public string AssessRoleNames { get; set; }

        /// <summary>
        /// Assess automatic
        /// </summary>
        public bool AssessAuto { get; set; }
    }
}
