/*
 * Boots the web host. ABP's module system runs on the Castle Windsor container shared through
 * IocManager. Cookie authentication answers unauthenticated requests with 401 instead of a login
 * redirect. The Download and Upload folders under the application directory are served as static
 * files at /Download and /Upload.
 */
using Abp;
using Abp.AspNetCore;
using Abp.Dependency;
using Abp.AspNetCore.Dependency;
using Castle.Facilities.Logging;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using WePlatform.Web;

// Set before any Npgsql use, so DateTime values keep Npgsql's legacy timestamp mapping instead of
// its strict UTC rules.
System.AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
var builder = WebApplication.CreateBuilder(args);
WePlatformWebModule.AppConfiguration = builder.Configuration;
builder.Host.UseCastleWindsor(IocManager.Instance.IocContainer);
builder.Services.AddControllersWithViews();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options =>
    {
        options.Events.OnRedirectToLogin = context =>
        {
            context.Response.StatusCode = 401;
            return System.Threading.Tasks.Task.CompletedTask;
        };
    });
builder.Services.AddAbpWithoutCreatingServiceProvider<WePlatformWebModule>();

var app = builder.Build();
// Added after Build because the host ILoggerFactory only exists from then on; UseAbp is then told
// not to install its own Castle logger factory.
IocManager.Instance.IocContainer.AddFacility<LoggingFacility>(f => f.LogUsing(new HostLoggerFactory(app.Services.GetRequiredService<ILoggerFactory>())));
app.UseAbp(options => options.UseCastleLoggerFactory = false);
foreach (var folder in new[] { "Download", "Upload" })
{
    // PhysicalFileProvider needs an existing root, so each folder is created first;
    // CreateDirectory does nothing if the folder already exists.
    System.IO.Directory.CreateDirectory(System.AppContext.BaseDirectory + folder);
    app.UseStaticFiles(new StaticFileOptions
    {
        FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(System.AppContext.BaseDirectory + folder),
        RequestPath = "/" + folder
    });
}
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

public partial class Program
{
}
