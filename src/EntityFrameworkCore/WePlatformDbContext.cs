/*
 * Maps every persisted entity of the program to EF Core, one DbSet per table, grouped into system
 * data, the base library, the resource library, the model library and the data center. SeedData
 * builds the schema from this model with EnsureCreated and then seeds roles, users and tree roots
 * through these sets. Repositories and AppGuidManager's raw SQL work against the same context.
 */
using IwbZero.Authorization.Base.SystemInfo;
using Microsoft.EntityFrameworkCore;
using WePlatform.Authorization.Roles;
using WePlatform.Authorization.Users;
using WePlatform.CommonManager.AppGuids;
using WePlatform.MultiTenancy;
using WePlatform.ThirdPartySystem;
using WePlatform.WeBase;
using WePlatform.WeBase.BehaviorRole;
using WePlatform.WeLib;
using WePlatform.WeLib.Behavior;
using WePlatform.WeLib.EnvironResource;
using WePlatform.WeLib.Guide;
using WePlatform.WeLib.Knowledge;
using WePlatform.WeLib.Knowledge.Plan;
using WePlatform.WeLib.Knowledge.Resource;
using WePlatform.WeLib.Package;
using WePlatform.WeLib.Scene;
using WePlatform.WeModel;
using WePlatform.WeModel.Component;
using WePlatform.WeModel.Engine;
using WePlatform.WeModel.Eval;
using WePlatform.WeModel.Model;

namespace WePlatform.EntityFrameworkCore
{
    /// <summary>
    /// 数据库上下文
    /// </summary>
    public class WePlatformDbContext : Microsoft.EntityFrameworkCore.DbContext
    {
        /// <summary>
        /// Options, including the database provider, come from the caller, so the context itself
        /// fixes no connection.
        /// </summary>
        public WePlatformDbContext(DbContextOptions<WePlatformDbContext> options)
            : base(options)
        {
        }

        #region 系统（用户、角色、租户、设置等）

        /// <summary>
        /// The Password column holds only hashes, written by UsersAppService and SeedData.
        /// </summary>
        public virtual DbSet<User> Users { get; set; }

        /// <summary>
        /// Links users to roles; UsersAppService.Auth replaces a user's rows wholesale, and Delete
        /// clears them.
        /// </summary>
        public virtual DbSet<UserRole> UserRoles { get; set; }

        public virtual DbSet<Role> Roles { get; set; }

        /// <summary>
        /// Permission names per role; SeedData adds each missing name to the Admin role on every
        /// run.
        /// </summary>
        public virtual DbSet<RolePermission> RolePermissions { get; set; }

        public virtual DbSet<Tenant> Tenants { get; set; }

        /// <summary>
        /// Rows read and written by SettingStore, keyed by tenant id, user id and name.
        /// </summary>
        public virtual DbSet<SysSetting> SysSettings { get; set; }

        /// <summary>
        /// One counter row per DataLibType, which AppGuidManager updates with raw SQL that names
        /// the Sys_AppGuids table.
        /// </summary>
        public virtual DbSet<AppGuidInfo> AppGuids { get; set; }

        #endregion

        #region 基础库

        /// <summary>
        /// SeedData adds the root with id 0 and a fixed sandbox category under it.
        /// </summary>
        public virtual DbSet<SceneCategoryInfo> SceneCategories { get; set; }

        public virtual DbSet<BehaviorRoleInfo> BehaviorRoles { get; set; }

        public virtual DbSet<RoleRelateCategoryInfo> RoleRelateCategories { get; set; }

        #endregion

        #region 资源库

        public virtual DbSet<SceneInfo> Scenes { get; set; }

        public virtual DbSet<SceneBehaviorInfo> SceneBehaviors { get; set; }

        public virtual DbSet<GuideRelatedInfo> GuideRelateds { get; set; }

        public virtual DbSet<BehaviorInfo> Behaviors { get; set; }

        public virtual DbSet<BehaviorRelateRoleInfo> BehaviorRelateRoles { get; set; }

        public virtual DbSet<BehaviorKnowledgeInfo> BehaviorKnowledges { get; set; }

        public virtual DbSet<EnvironResourceInfo> EnvironResources { get; set; }

        public virtual DbSet<EnvironResourceRelatedInfo> EnvironResourceRelateds { get; set; }

        public virtual DbSet<SceneFlowInfo> SceneFlows { get; set; }

        public virtual DbSet<GuideInfo> Guides { get; set; }

        public virtual DbSet<KnowledgeInfo> Knowledges { get; set; }

        public virtual DbSet<KnowledgeRelatePlanInfo> KnowledgeRelatePlans { get; set; }

        /// <summary>
        /// SeedData adds a root plan with no ParentNo if none exists.
        /// </summary>
        public virtual DbSet<EmergencyPlanInfo> EmergencyPlans { get; set; }

        public virtual DbSet<EmergencyPlanContentInfo> EmergencyPlanContents { get; set; }

        public virtual DbSet<EmergencyResourceInfo> EmergencyResources { get; set; }

        public virtual DbSet<PackageInfo> Packages { get; set; }

        public virtual DbSet<PackageXmlInfo> PackageXmls { get; set; }

        #endregion

        #region 模型库

        public virtual DbSet<EngineInfo> Engines { get; set; }

        /// <summary>
        /// SeedData ensures that a fixed non-evolution engine model row exists.
        /// </summary>
        public virtual DbSet<EngineModelInfo> EngineModels { get; set; }

        public virtual DbSet<EngineComponentInfo> EngineComponents { get; set; }

        /// <summary>
        /// SeedData ensures that a fixed default evaluation model row exists.
        /// </summary>
        public virtual DbSet<EvalModelInfo> EvalModels { get; set; }

        public virtual DbSet<EvalTargetInfo> EvalTargets { get; set; }

        public virtual DbSet<EvalReportTemplateInfo> EvalReportTemplates { get; set; }

        #endregion

        #region 数据中心

        public virtual DbSet<ThirdPartySystemInfo> ThirdPartySystems { get; set; }

        #endregion
    }
}
