using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using WePlatform.WeBase;
using WePlatform.WeModel.Model;

namespace WePlatform.WeLib.Package
{
    /// <summary>
    /// 方案包（想定）
    /// </summary>
    [Table("Package")]
    public class PackageInfo : Entity<string>
    {
        /// <summary>
        /// 想定包名称
        /// </summary>
        [StringLength(50)]
        public string PackageName { get; set; }

        /// <summary>
        /// 场景类别
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }

        /// <summary>
        /// 想定引擎模型标识
        /// </summary>
        [StringLength(128)]
        public string EngineModelNo { get; set; }

        /// <summary>
        /// 评估模型标识
        /// </summary>
        [StringLength(128)]
        public string EvalModelNo { get; set; }

        /// <summary>
        /// 主编
        /// </summary>
        [StringLength(50)]
        public string MasterPlanner { get; set; }

        /// <summary>
        /// 编者
        /// </summary>
        [StringLength(500)]
        public string Planner { get; set; }

        /// <summary>
        /// 想定基础信息(JSON格式)
        /// </summary>
        public string ContentInfo { get; set; }

        /// <summary>
        /// 想定状态（2为已固化）
        /// </summary>
        public int PackageState { get; set; }

        /// <summary>
        /// 变量
        /// </summary>
        [StringLength(500)]
        public string Variable { get; set; }

        /// <summary>
        /// 引擎组件信息
        /// </summary>
        public string ComponentInfo { get; set; }

        /// <summary>
        /// 考核角色名称
        /// </summary>
        public string AssessRoleNames { get; set; }

        /// <summary>
        /// 考核角色编号
        /// </summary>
        public string AssessRoleNos { get; set; }

        /// <summary>
        /// 是否自动考核
        /// </summary>
        public bool AssessAuto { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(2000)]
        public string Description { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        [ForeignKey("SceneCategory")]
        public virtual SceneCategoryInfo SceneCategoryInfo { get; set; }

        [ForeignKey("EngineModelNo")]
        public virtual EngineModelInfo EngineModelInfo { get; set; }

        /// <summary>
        /// 场景类别名称
        /// </summary>
        [NotMapped]
        public string SceneCategoryName => SceneCategoryInfo?.CategoryName;
    }
}
