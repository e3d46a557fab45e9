using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace WePlatform.Tests
{
    /// <summary>
    /// The real host on a fresh test database, shared by every test class.
    /// </summary>
    public class HostFixture : WebApplicationFactory<Program>
    {
        /// <summary>The test database; WEPLATFORM_TEST_DB names another, so that test runs can go side by side.</summary>
        public static readonly string Database = Environment.GetEnvironmentVariable("WEPLATFORM_TEST_DB") ?? "weplatform_test";

        public static readonly string ConnectionString =
            $"Host=127.0.0.1;Port=5432;Database={Database};Username=postgres;Password=postgres";

        public HostFixture()
        {
            NpgsqlConnection.ClearAllPools();
            using var connection = new NpgsqlConnection(ConnectionString.Replace(Database, "postgres"));
            connection.Open();
            using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{Database}\" WITH (FORCE)", connection);
            drop.ExecuteNonQuery();
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:Default", ConnectionString);
        }

        /// <summary>The name with a random ending, so that each test's records are its own.</summary>
        public static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A client signed in through the real sign-in endpoint.</summary>
        public async Task<HttpClient> SignIn(string userName = "admin", string password = "123qwe")
        {
            var client = CreateClient();
            var response = await client.PostAsync("/api/Account/Login", Json(new { userName, password }));
            response.EnsureSuccessStatusCode();
            return client;
        }

        public static StringContent Json(object body) =>
            new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        /// <summary>Posts to an application service method and returns ABP's wrapped answer.</summary>
        public static async Task<JObject> Call(HttpClient client, string serviceMethod, object body = null)
        {
            var response = await client.PostAsync("/api/services/app/" + serviceMethod, Json(body ?? new { }));
            var text = await response.Content.ReadAsStringAsync();
            return string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
        }

        /// <summary>Posts to a data-centre method, whose answers come unwrapped (DontWrapResult), and returns the answer.</summary>
        public static async Task<JToken> Raw(HttpClient client, string serviceMethod, object body = null)
        {
            var response = await client.PostAsync("/api/services/app/" + serviceMethod, Json(body ?? new { }));
            Assert.True(response.IsSuccessStatusCode, serviceMethod + ": " + response.StatusCode);
            var text = await response.Content.ReadAsStringAsync();
            return response.Content.Headers.ContentType?.MediaType == "application/json" ? JToken.Parse(text) : new JValue(text);
        }

        /// <summary>Like <see cref="Call"/>, but fails the test unless the call succeeded; returns its result.</summary>
        public static async Task<JToken> Ok(HttpClient client, string serviceMethod, object body = null)
        {
            var answer = await Call(client, serviceMethod, body);
            Assert.True(answer.Value<bool>("success"), serviceMethod + ": " + answer);
            return answer["result"];
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
