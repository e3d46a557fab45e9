/*
 * Checks session and sign-in behaviour through the shared host. It covers which user the current
 * session reports, whether a theme change lands in ABP's per-user settings, and whether calls that
 * are signed out or use a wrong password are turned away.
 */
using System.Threading.Tasks;
using Abp.Configuration;
using Abp.Dependency;
using Xunit;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class SessionTests
    {
        private readonly HostFixture _host;

        public SessionTests(HostFixture host)
        {
            _host = host;
        }

        [Fact]
        public async Task Current_session_names_the_signed_in_user_and_nobody_otherwise()
        {
            var signedIn = await HostFixture.Ok(await _host.SignIn(), "Session/GetCurrentLoginInformations");
            Assert.Equal("admin", (string)signedIn["user"]["userName"]);

            // A client that never signed in still gets a successful result, but its user is JSON
            // null.
            var anonymous = await HostFixture.Ok(_host.CreateClient(), "Session/GetCurrentLoginInformations");
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, anonymous["user"].Type);
        }

        [Fact]
        public async Task Ui_theme_is_stored_for_the_user()
        {
            var client = await _host.SignIn();
            var userId = (long)(await HostFixture.Ok(client, "Session/GetCurrentLoginInformations"))["user"]["id"];

            await HostFixture.Ok(client, "Configuration/ChangeUiTheme", new { theme = "blue" });

            // Reads the value straight from the container's ISettingManager, for the default
            // tenant and the user id that the session reported.
            var settings = IocManager.Instance.Resolve<ISettingManager>();
            Assert.Equal("blue", await settings.GetSettingValueForUserAsync("App.UiTheme", Abp.MultiTenancy.MultiTenancyConsts.DefaultTenantId, userId));
        }

        [Fact]
        public async Task Signed_out_and_wrong_password_calls_are_refused()
        {
            var answer = await HostFixture.Call(_host.CreateClient(), "SceneCategory/GetAll", new { maxResultCount = 10 });
            Assert.False(answer.Value<bool>("success"));
            Assert.True(answer.Value<bool>("unAuthorizedRequest"));

            var login = await _host.CreateClient().PostAsync("/api/Account/Login",
                HostFixture.Json(new { userName = "admin", password = "wrong" }));
            // A failed login is an HTTP 401, whereas the service call above reports refusal in the
            // body's unAuthorizedRequest flag.
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, login.StatusCode);
        }
    }
}
