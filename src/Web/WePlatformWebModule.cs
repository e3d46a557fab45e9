/*
 * Configures the web module in ABP's three stages. PreInitialize registers this assembly's
 * AutoMapper profiles, exposes its application services as controllers under "app", adds the
 * authorization and setting providers and turns off multi-tenancy. Initialize registers the
 * assembly's components and a PostgreSQL DbContext, and PostInitialize seeds data.
 * AppConfiguration must be set before the module starts, because Initialize and PostInitialize
 * both read it.
 */
using System;
using Abp.AspNetCore;
using Abp.AspNetCore.Configuration;
using Abp.AutoMapper;
using Abp.EntityFrameworkCore;
using Abp.Modules;
using Abp.Reflection.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using WePlatform.Authorization;
using WePlatform.Configuration;
using WePlatform.EntityFrameworkCore;

namespace WePlatform.Web
{
    [DependsOn(typeof(AbpAspNetCoreModule), typeof(AbpAutoMapperModule), typeof(AbpEntityFrameworkCoreModule))]
    public class WePlatformWebModule : AbpModule
    {
        /// <summary>The host's configuration, handed in by Program before the module starts.</summary>
        public static IConfiguration AppConfiguration { get; set; }

        public override void PreInitialize()
        {
            Configuration.Modules.AbpAutoMapper().Configurators.Add(
                cfg => cfg.AddMaps(typeof(WePlatformWebModule).GetAssembly()));
            // With useConventionalHttpVerbs false, the HTTP verbs are not inferred from
            // method-name prefixes such as Get or Create.
            Configuration.Modules.AbpAspNetCore().CreateControllersForAppServices(
                typeof(WePlatformWebModule).GetAssembly(), "app", useConventionalHttpVerbs: false);
            Configuration.Authorization.Providers.Add<WePlatformAuthorizationProvider>();
            Configuration.Settings.Providers.Add<WePlatformSettingProvider>();
            Configuration.MultiTenancy.IsEnabled = false;
        }

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(WePlatformWebModule).GetAssembly());
            var connectionString = AppConfiguration.GetConnectionString("Default");
            // The lambda captures the connection string read just above. Lazy-loading proxies let
            // virtual navigations load on first read. EF throws by default when a navigation is
            // lazily read after its context is disposed; ignoring that warning leaves the
            // navigation unloaded instead.
            EfCoreRepositoryRegistrar.RegisterDbContext(IocManager, () =>
                new DbContextOptionsBuilder<WePlatformDbContext>().UseLazyLoadingProxies().UseNpgsql(connectionString)
                    .ConfigureWarnings(w => w.Ignore(CoreEventId.LazyLoadOnDisposedContextWarning)).Options);
        }

        public override void PostInitialize()
        {
            SeedData.Run(IocManager, AppConfiguration);
        }
    }
}
