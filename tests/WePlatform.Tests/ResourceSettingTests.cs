/*
 * Exercises environment resources and settings over HTTP as a signed-in user. It covers create,
 * list, find, update and delete, file upload for image resources, and how edits to settings reach
 * ISettingManager. Names carry a random suffix so each run's rows are found alone, except the
 * HomeImage setting, which is shared. The last test resolves the setting manager from
 * IocManager.Instance and shows that a setting edited through the Settings service is served only
 * after the tenant settings cache is refreshed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Abp.Configuration;
using Abp.Dependency;
using Xunit;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class ResourceSettingTests
    {
        /// <summary>
        /// Fixed bytes sent as file content; the tests only check that they come back byte for
        /// byte.
        /// </summary>
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3, 250 };

        private readonly HostFixture _host;

        public ResourceSettingTests(HostFixture host)
        {
            _host = host;
        }

        [Fact]
        public async Task Environ_resources_are_created_listed_found_updated_and_deleted()
        {
            var client = await _host.SignIn();
            var name = "Env" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await HostFixture.Ok(client, "EnvironResource/Create",
                new { resourceName = name, resourceType = 2, resourcePath = "http://192.0.2.1/v.mp4", messageCode = "V1" });

            // With a unique name, the filter finds exactly one row.
            var page = await HostFixture.Ok(client, "EnvironResource/GetAll",
                new { maxResultCount = 10, keyWords = name, keyField = "ResourceName" });
            Assert.Equal(1, (int)page["totalCount"]);
            var id = (string)page["items"][0]["id"];
            Assert.StartsWith("018", id);

            var dto = await HostFixture.Ok(client, "EnvironResource/GetDtoByNo?no=" + id);
            Assert.Equal("http://192.0.2.1/v.mp4", (string)dto["resourcePath"]);

            await HostFixture.Ok(client, "EnvironResource/Update",
                new { id, resourceName = name, resourceType = 2, resourcePath = "http://192.0.2.1/w.mp4" });
            Assert.Equal("http://192.0.2.1/w.mp4", (string)(await HostFixture.Ok(client, "EnvironResource/GetDtoById?id=" + id))["resourcePath"]);

            await HostFixture.Ok(client, "EnvironResource/Delete", new { id });
            // Deleting a second time is an error rather than a no-op.
            Assert.False((await HostFixture.Call(client, "EnvironResource/Delete", new { id })).Value<bool>("success"));
        }

        [Fact]
        public async Task A_sent_file_is_stored_and_served_at_its_resource_path()
        {
            var client = await _host.SignIn();
            var name = "Img" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // When file content is sent, the given resourcePath is replaced by the stored file's
            // path, which keeps the sent extension.
            await HostFixture.Ok(client, "EnvironResource/Create", new
            {
                resourceName = name, resourceType = 1, resourcePath = "ignored",
                fileName = "pic", fileExt = "png", fileInfo = Convert.ToBase64String(Png)
            });
            var dto = (await HostFixture.Ok(client, "EnvironResource/GetAll",
                new { maxResultCount = 10, keyWords = name, keyField = "ResourceName" }))["items"][0];
            var path = (string)dto["resourcePath"];
            Assert.EndsWith(".png", path);
            // The stored path is relative, and the host serves the file under the site root.
            Assert.Equal(Png, await client.GetByteArrayAsync("/" + path));

            // Without a file, the path is kept as sent.
            await HostFixture.Ok(client, "EnvironResource/Update",
                new { id = (string)dto["id"], resourceName = name, resourceType = 1, resourcePath = path + "?v=2" });
            Assert.Equal(path + "?v=2", (string)(await HostFixture.Ok(client, "EnvironResource/GetDto", new { id = (string)dto["id"] }))["resourcePath"]);
        }

        [Fact]
        public async Task Settings_are_created_once_per_name_found_updated_and_deleted()
        {
            var client = await _host.SignIn();
            var name = "Test." + Guid.NewGuid().ToString("N");
            await HostFixture.Ok(client, "Settings/Create", new { name, value = "a", displayName = "Test" });
            // Names are unique: a second Create with the same name fails, and the error names it.
            var again = await HostFixture.Call(client, "Settings/Create", new { name, value = "b" });
            Assert.Contains(name, (string)again["error"]["message"]);

            // GetDtoByNo looks settings up by name, and the returned id is numeric.
            var dto = await HostFixture.Ok(client, "Settings/GetDtoByNo?no=" + name);
            Assert.Equal("a", (string)dto["value"]);
            var id = (long)dto["id"];

            await HostFixture.Ok(client, "Settings/Update", new { id, name, value = "c" });
            var page = await HostFixture.Ok(client, "Settings/GetAll", new { maxResultCount = 10, keyWords = name, keyField = "Name" });
            Assert.Equal("c", (string)page["items"][0]["value"]);

            await HostFixture.Ok(client, "Settings/Delete", new { id });
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, (await HostFixture.Ok(client, "Settings/GetDtoById?id=" + id)).Type);
        }

        [Fact]
        public async Task An_edited_setting_is_what_setting_manager_returns_after_cache_refresh()
        {
            var client = await _host.SignIn();
            var settings = IocManager.Instance.Resolve<ISettingManager>();
            await HostFixture.Ok(client, "Settings/HomeImage",
                new { imageInfo = Convert.ToBase64String(Png), imageName = "home", imageExt = "png" });
            // The upload stores a file and puts its path, relative to the base directory, into the
            // HomeImage setting.
            var stored = await settings.GetSettingValueAsync("HomeImage");
            Assert.Equal(Png, File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + stored));

            var dto = await HostFixture.Ok(client, "Settings/GetDtoByNo?no=HomeImage");
            await HostFixture.Ok(client, "Settings/Update", new { id = (long)dto["id"], name = "HomeImage", value = "Upload/edited.png" });
            // The update changed the stored row, but the setting manager still serves its cached
            // value.
            Assert.Equal(stored, await settings.GetSettingValueAsync("HomeImage"));

            // Refreshing the cache under this id makes the manager read the edited value.
            await HostFixture.Ok(client, "Settings/CacheRefresh?id=AbpTenantSettingsCache");
            Assert.Equal("Upload/edited.png", await settings.GetSettingValueAsync("HomeImage"));
        }
    }
}
