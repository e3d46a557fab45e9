using System.Linq;
using Abp.Dependency;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using WePlatform.Authorization;
using WePlatform.Authorization.Roles;
using WePlatform.Authorization.Users;
using WePlatform.WeBase;
using WePlatform.WeLib.Knowledge.Plan;
using WePlatform.WeModel.Eval;
using WePlatform.WeModel.Model;

namespace WePlatform.EntityFrameworkCore
{
    /// <summary>
    /// Makes the schema from the model and seeds what the program needs to start: the admin role holding
    /// every permission, the admin user in it, and the roots of the plan and scene-category trees.
    /// </summary>
    public static class SeedData
    {
        public static void Run(IIocResolver iocResolver, IConfiguration configuration)
        {
            using var context = iocResolver.ResolveAsDisposable<WePlatformDbContext>();
            var db = context.Object;
            db.Database.EnsureCreated();

            var adminRole = db.Roles.FirstOrDefault(r => r.Name == "Admin");
            if (adminRole == null)
            {
                adminRole = db.Roles.Add(new Role { Name = "Admin", DisplayName = "管理员", IsStatic = true }).Entity;
                db.SaveChanges();
            }
            var granted = db.RolePermissions.Where(p => p.RoleId == adminRole.Id).Select(p => p.Name).ToList();
            foreach (var name in WePlatformAuthorizationProvider.AllPermissionNames().Except(granted))
            {
                db.RolePermissions.Add(new RolePermission { RoleId = adminRole.Id, Name = name });
            }

            var userName = configuration["Admin:UserName"];
            if (!db.Users.Any(u => u.UserName == userName))
            {
                var admin = new User { UserName = userName, Name = userName, UserType = 0, IsActive = true };
                admin.Password = new PasswordHasher<User>().HashPassword(admin, configuration["Admin:Password"]);
                db.Users.Add(admin);
                db.SaveChanges();
                db.UserRoles.Add(new UserRole { UserId = admin.Id, RoleId = adminRole.Id });
            }

            // The plan tree's root (ParentNo null, Path its own id): EmergencyPlan/Create needs an existing parent.
            // Its id has the record-id form with number 0, which AppGuidManager never hands out.
            if (!db.EmergencyPlans.Any(p => p.ParentNo == null))
            {
                db.EmergencyPlans.Add(new EmergencyPlanInfo { Id = "0090000000", Name = "应急预案", Path = "0090000000" });
            }
            // The scene-category tree's root (ParentNo null, CategoryPath its own id): SceneCategory/Create needs a parent.
            if (!db.SceneCategories.Any(c => c.Id == "0"))
            {
                db.SceneCategories.Add(new SceneCategoryInfo { Id = "0", CategoryName = "场景类别", CategoryPath = "0" });
            }
            // the fixed numbers of IwbConsts (drills exported by the sandbox system)
            if (!db.SceneCategories.Any(a => a.Id == IwbConsts.SjShaPanCategoryNo))
                db.SceneCategories.Add(new SceneCategoryInfo { Id = IwbConsts.SjShaPanCategoryNo, ParentNo = "0", CategoryName = "沙盘演练", CategoryPath = "0," + IwbConsts.SjShaPanCategoryNo });
            if (!db.EngineModels.Any(a => a.Id == IwbConsts.NonEvolutionEngineModelNo))
                db.EngineModels.Add(new EngineModelInfo { Id = IwbConsts.NonEvolutionEngineModelNo, ModelName = "非演化推演模型", ModelType = (int)EngineModelType.NonEvolution });
            if (!db.EvalModels.Any(a => a.Id == IwbConsts.EvalModelNo))
                db.EvalModels.Add(new EvalModelInfo { Id = IwbConsts.EvalModelNo, ModelName = "默认评估模型" });
            db.SaveChanges();
        }
    }
}
