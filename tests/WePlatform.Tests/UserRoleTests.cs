/*
 * Manages users and roles through the API as admin and checks each effect by signing in as the
 * created users. The tests cover storage and deletion of users, role permissions and membership,
 * password change and reset, lock reset, and access checks that follow grants and revocations.
 * NewUser and NewRole create an entity and then look it up by name to get its id. CanSignIn posts
 * to the login endpoint with a client that has not signed in, and Refused reads the
 * unAuthorizedRequest flag. Names come from HostFixture.Unique, so tests don't clash in the shared
 * database.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Abp.Configuration;
using Abp.Dependency;
using Newtonsoft.Json.Linq;
using WePlatform.Authorization;
using Xunit;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class UserRoleTests
    {
        private readonly HostFixture _host;

        public UserRoleTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>
        /// Create's result isn't used; the id comes from a second lookup by user name, and the cast
        /// to long throws if that lookup returns null.
        /// </summary>
        private async Task<long> NewUser(HttpClient admin, string userName, string password)
        {
            await HostFixture.Ok(admin, "Users/Create", new { userName, name = userName, password });
            return (long)(await HostFixture.Ok(admin, "Users/GetDtoByNo?no=" + userName))["id"];
        }

        private async Task<int> NewRole(HttpClient admin, string name, params string[] permissions)
        {
            await HostFixture.Ok(admin, "Roles/Create", new { name, displayName = name, roleType = 1 });
            var id = (int)(await HostFixture.Ok(admin, "Roles/GetDtoByNo?no=" + name))["id"];
            await HostFixture.Ok(admin, "Roles/Auth", new { id, names = permissions });
            return id;
        }

        /// <summary>
        /// Gives true only for a 2xx login status, so a locked, deleted or wrong-password user all
        /// give false.
        /// </summary>
        private async Task<bool> CanSignIn(string userName, string password) =>
            (await _host.CreateClient().PostAsync("/api/Account/Login", HostFixture.Json(new { userName, password }))).IsSuccessStatusCode;

        /// <summary>
        /// Posts the same paged body to any method and reads only the refusal flag, so a success or
        /// any other error both count as not refused.
        /// </summary>
        private static async Task<bool> Refused(HttpClient client, string serviceMethod) =>
            (await HostFixture.Call(client, serviceMethod, new { maxResultCount = 10 })).Value<bool>("unAuthorizedRequest");

        [Fact]
        public async Task Users_are_kept_with_a_hashed_password_that_is_never_returned()
        {
            var admin = await _host.SignIn();
            var name = HostFixture.Unique("u");
            var id = await NewUser(admin, name, "pw1");

            var all = await HostFixture.Ok(admin, "Users/GetAll", new { maxResultCount = 1000 });
            Assert.Contains(all["items"], u => (string)u["userName"] == name);
            // Searches the whole serialised list without regard to case, so no user field may
            // carry "password" in its name or value.
            Assert.DoesNotContain("password", all.ToString(), StringComparison.OrdinalIgnoreCase);
            // Posting to the entity endpoint yields 404.
            var entity = await admin.PostAsync("/api/services/app/Users/GetEntityById?id=" + id, HostFixture.Json(new { }));
            Assert.Equal(HttpStatusCode.NotFound, entity.StatusCode);
            Assert.True(await CanSignIn(name, "pw1"));
            // Creating a second user with the same name gives success false.
            Assert.False((await HostFixture.Call(admin, "Users/Create", new { userName = name, password = "x" })).Value<bool>("success"));

            await HostFixture.Ok(admin, "Users/Update", new { id, userName = name, name = "changed", isActive = true });
            Assert.Equal("changed", (string)(await HostFixture.Ok(admin, "Users/GetDtoById?id=" + id))["name"]);

            // The user changes their own language, which is then read back from the settings for
            // the default tenant and that user's id.
            await HostFixture.Ok(await _host.SignIn(name, "pw1"), "Users/ChangeLanguage", new { languageName = "en" });
            var settings = IocManager.Instance.Resolve<ISettingManager>();
            Assert.Equal("en", await settings.GetSettingValueForUserAsync("Abp.Localization.DefaultLanguageName",
                Abp.MultiTenancy.MultiTenancyConsts.DefaultTenantId, id));

            await HostFixture.Ok(admin, "Users/Delete", new { id });
            // After deletion, the lookup by id returns JSON null and sign-in fails.
            Assert.Equal(JTokenType.Null, (await HostFixture.Ok(admin, "Users/GetDtoById?id=" + id)).Type);
            Assert.False(await CanSignIn(name, "pw1"));
        }

        [Fact]
        public async Task Roles_hold_permissions_and_users_until_deleted()
        {
            var admin = await _host.SignIn();
            var role = HostFixture.Unique("r");
            var roleId = await NewRole(admin, role, "Pages.SystemMg.RoleMg.Query");
            var userId = await NewUser(admin, HostFixture.Unique("u"), "pw");
            await HostFixture.Ok(admin, "Users/Auth", new { id = userId, names = new[] { role } });

            var permissions = (await HostFixture.Ok(admin, "Roles/GetPermissions?roleId=" + roleId))["permissions"];
            // GetPermissions lists every defined permission in the provider's order with an
            // isGranted flag; only the one granted to the role is true.
            Assert.Equal(WePlatformAuthorizationProvider.AllPermissionNames(), permissions.Select(p => (string)p["name"]));
            Assert.Equal(new[] { "Pages.SystemMg.RoleMg.Query" }, permissions.Where(p => (bool)p["isGranted"]).Select(p => (string)p["name"]));
            var userPermissions = (await HostFixture.Ok(admin, "Users/GetPermissions?userId=" + userId))["permissions"];
            Assert.Equal(new[] { "Pages.SystemMg.RoleMg.Query" }, userPermissions.Where(p => (bool)p["isGranted"]).Select(p => (string)p["name"]));

            var dto = await HostFixture.Ok(admin, "Roles/GetRoleById?roleId=" + roleId);
            Assert.Equal(1, (int)dto["roleType"]);
            Assert.Equal(new[] { userId }, dto["userIds"].Select(u => (long)u));
            Assert.Equal(new[] { userId }, (await HostFixture.Ok(admin, "Roles/GetUsersInRole?roleName=" + role)).Select(u => (long)u));
            Assert.Equal(new[] { role }, (await HostFixture.Ok(admin, "Users/GetUserRoles?userId=" + userId)).Select(r => (string)r));
            // Exactly two role types are offered for selection.
            Assert.Equal(2, (await HostFixture.Ok(admin, "Roles/GetRoleTypeSelect")).Count());

            await HostFixture.Ok(admin, "Roles/Delete", new { id = roleId });
            // Deleting a role also takes it off its users.
            Assert.Empty(await HostFixture.Ok(admin, "Users/GetUserRoles?userId=" + userId));
            var adminRoleId = (int)(await HostFixture.Ok(admin, "Roles/GetDtoByNo?no=Admin"))["id"];
            // Deleting the Admin role is refused with success false.
            Assert.False((await HostFixture.Call(admin, "Roles/Delete", new { id = adminRoleId })).Value<bool>("success"));
        }

        [Fact]
        public async Task Change_password_refuses_a_wrong_old_password()
        {
            var admin = await _host.SignIn();
            var name = HostFixture.Unique("u");
            await NewUser(admin, name, "old");
            var user = await _host.SignIn(name, "old");

            // A wrong current password returns false rather than an error, and the old password
            // keeps working.
            Assert.False((bool)await HostFixture.Ok(user, "Users/ChangePassword", new { currentPassword = "bad", newPassword = "new" }));
            Assert.True(await CanSignIn(name, "old"));

            Assert.True((bool)await HostFixture.Ok(user, "Users/ChangePassword", new { currentPassword = "old", newPassword = "new" }));
            Assert.False(await CanSignIn(name, "old"));
            Assert.True(await CanSignIn(name, "new"));
        }

        [Fact]
        public async Task Reset_lock_and_reset_password_let_the_user_sign_in_again()
        {
            var admin = await _host.SignIn();
            var name = HostFixture.Unique("u");
            var id = await NewUser(admin, name, "pw");
            // Setting isActive to false blocks sign-in; ResetLock then lets the same password work
            // again.
            await HostFixture.Ok(admin, "Users/Update", new { id, userName = name, isActive = false });
            Assert.False(await CanSignIn(name, "pw"));

            await HostFixture.Ok(admin, "Users/ResetLock", new { id });
            Assert.True(await CanSignIn(name, "pw"));

            // ResetPassword takes no new password; afterwards only "123qwe" signs in.
            await HostFixture.Ok(admin, "Users/ResetPassword", new { id });
            Assert.False(await CanSignIn(name, "pw"));
            Assert.True(await CanSignIn(name, "123qwe"));
        }

        [Fact]
        public async Task Granted_permission_is_checked_and_revoking_it_refuses()
        {
            var admin = await _host.SignIn();
            var role = HostFixture.Unique("r");
            var roleId = await NewRole(admin, role, "Pages.SystemMg.RoleMg.Query");
            var name = HostFixture.Unique("u");
            var userId = await NewUser(admin, name, "pw");
            var user = await _host.SignIn(name, "pw");
            // A new user with no role is refused.
            Assert.True(await Refused(user, "Roles/GetAll"));

            await HostFixture.Ok(admin, "Users/Auth", new { id = userId, names = new[] { role } });
            await HostFixture.Ok(user, "Roles/GetAll", new { maxResultCount = 10 });
            // The role-query permission does not reach the users list.
            Assert.True(await Refused(user, "Users/GetAll"));

            await HostFixture.Ok(admin, "Roles/Auth", new { id = roleId, names = new string[0] });
            Assert.True(await Refused(user, "Roles/GetAll"));

            await HostFixture.Ok(admin, "Roles/Auth", new { id = roleId, names = new[] { "Pages.SystemMg.RoleMg.Query" } });
            await HostFixture.Ok(user, "Roles/GetAll", new { maxResultCount = 10 });
            // Clearing the user's roles refuses access again, even though the role still holds the
            // permission.
            await HostFixture.Ok(admin, "Users/Auth", new { id = userId, names = new string[0] });
            Assert.True(await Refused(user, "Roles/GetAll"));
        }
    }
}
