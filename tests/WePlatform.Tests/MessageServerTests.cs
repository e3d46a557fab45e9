/*
 * Exercises the MessageServer GetClient endpoint against the running host, writing
 * ThirdPartySystem rows straight through Npgsql instead of through the API. AddApp writes a row
 * with chosen active, expiry and registered flags. GetClient posts the appId and hands back the
 * status and the raw body. IsRegistered reads the flag back, so a test can see whether the call
 * changed it. The registration test starts a separate MQTT server on a free port and points the
 * HttpMqttServicePort setting at it before calling GetClient, while the refusal test needs no such
 * server.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Abp.Configuration;
using Abp.Dependency;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace WePlatform.Tests
{
    [Collection("Host")]
    public class MessageServerTests
    {
        private readonly HostFixture _host;

        public MessageServerTests(HostFixture host)
        {
            _host = host;
        }

        /// <summary>Third-party applications are rows of their own; nothing in the program adds them.</summary>
        private static async Task<string> AddApp(bool isActive = true, DateTime? expiredDate = null, bool isRegistered = false)
        {
            // Each call gets a fresh appId, so rows from earlier runs or other tests never clash;
            // the same value fills Id, AppId and Name.
            var appId = "msg-" + Guid.NewGuid().ToString("N");
            await using var connection = new NpgsqlConnection(HostFixture.ConnectionString);
            await connection.OpenAsync();
            await using var insert = new NpgsqlCommand("INSERT INTO \"ThirdPartySystem\" (\"Id\", \"AppId\", \"Name\", \"SecretKey\", " +
                "\"IsActive\", \"ExpiredDate\", \"IsRegistered\") VALUES (@id, @id, @id, 'secret', @active, @expired, @registered)", connection);
            insert.Parameters.AddWithValue("id", appId);
            insert.Parameters.AddWithValue("active", isActive);
            // The parameter is typed explicitly because a null expiry is sent as DBNull, which
            // carries no type of its own.
            insert.Parameters.Add(new NpgsqlParameter("expired", NpgsqlTypes.NpgsqlDbType.Timestamp) { Value = (object)expiredDate ?? DBNull.Value });
            insert.Parameters.AddWithValue("registered", isRegistered);
            await insert.ExecuteNonQueryAsync();
            return appId;
        }

        private static async Task<bool> IsRegistered(string appId)
        {
            await using var connection = new NpgsqlConnection(HostFixture.ConnectionString);
            await connection.OpenAsync();
            await using var select = new NpgsqlCommand("SELECT \"IsRegistered\" FROM \"ThirdPartySystem\" WHERE \"AppId\" = @id", connection);
            select.Parameters.AddWithValue("id", appId);
            // The cast assumes the row exists: ExecuteScalar gives null for an unknown appId, and
            // unboxing that would throw.
            return (bool)await select.ExecuteScalarAsync();
        }

        /// <summary>GetClient answers unwrapped (DontWrapResult): the client DTO, or a wrapped server error with the refusal.</summary>
        private async Task<(HttpStatusCode Status, string Body)> GetClient(string appId)
        {
            // The appId goes into the query string unescaped and the body is empty, so callers
            // pass plain ids such as the generated msg- values.
            var response = await _host.CreateClient().PostAsync("/api/services/app/MessageServer/GetClient?appId=" + appId, null);
            return (response.StatusCode, await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Get_client_registers_an_unregistered_application_with_the_message_service()
        {
            // The client itself is unused; the call only comes first so the host is running before
            // the container and its settings are touched.
            _host.CreateClient();
            // Port 0 lets the OS pick a free port; the chosen one is read back from Urls and saved
            // as the HttpMqttServicePort setting.
            await using var mqtt = MqttServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await mqtt.StartAsync();
            await IocManager.Instance.Resolve<ISettingManager>().ChangeSettingForApplicationAsync(
                "HttpMqttServicePort", new Uri(mqtt.Urls.First()).Port.ToString());
            var appId = await AddApp();

            var (status, body) = await GetClient(appId);

            Assert.Equal(HttpStatusCode.OK, status);
            var client = JObject.Parse(body);
            Assert.Equal(appId, (string)client["appId"]);
            Assert.Equal("secret", (string)client["secretKey"]);
            Assert.Equal("127.0.0.1", (string)client["serverIp"]);
            // The expected port is 1883, not the random HTTP port the MQTT server listens on.
            Assert.Equal(1883, (int)client["serverPort"]);
            Assert.True(await IsRegistered(appId));

            // the service refuses the appid under another password: the client is served but stays unregistered
            var clash = await AddApp();
            using var http = new HttpClient();
            // The pre-registration bypasses the platform and calls the MQTT server's HTTP API
            // directly with other credentials, so the platform finds the appid already taken.
            await http.PostAsync(mqtt.Urls.First() + "/api/mqtt/regClient",
                HostFixture.Json(new { appid = clash, username = "other", password = "other", isAuth = 1 }));
            Assert.Equal(HttpStatusCode.OK, (await GetClient(clash)).Status);
            Assert.False(await IsRegistered(clash));
        }

        [Fact]
        public async Task Get_client_refuses_unknown_locked_and_expired_applications()
        {
            _host.CreateClient();
            // This test starts no message server; the last case uses a row already marked
            // registered.
            var unknown = await GetClient("msg-none");
            Assert.Equal(HttpStatusCode.InternalServerError, unknown.Status);
            Assert.Contains("未查询到Id为【msg-none】的应用！", unknown.Body);

            // For the locked case only the body is checked, not the status.
            var locked = await GetClient(await AddApp(isActive: false));
            Assert.Contains("应用已被锁定，请联系管理员！", locked.Body);

            var expired = await GetClient(await AddApp(expiredDate: DateTime.Today.AddDays(-1)));
            Assert.Equal(HttpStatusCode.InternalServerError, expired.Status);
            Assert.Contains("应用已过期，请联系管理员！", expired.Body);

            // An expiry of today still passes, so only earlier dates count as expired.
            Assert.Equal(HttpStatusCode.OK, (await GetClient(await AddApp(expiredDate: DateTime.Today, isRegistered: true))).Status);
        }
    }
}
