// Stand-in for the MQTT service (not to be had here): only its HTTP client registration,
// POST /api/mqtt/regClient {appid, username, password, isAuth}, which keeps the registered clients in memory and
// answers {"isSuccess":true} or {"isSuccess":false,"message":"..."}. Listens on http://127.0.0.1:5081 (the default
// of the HttpMqttServicePort setting) unless --urls names another address.
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace MqttServer
{
    public class RegClientInput
    {
        public string AppId { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public int? IsAuth { get; set; }
    }

    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>The stand-in's app, not yet started (tests start it on --urls http://127.0.0.1:0 and read its Urls).</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5081");
            var app = builder.Build();
            var clients = new ConcurrentDictionary<string, RegClientInput>();
            app.MapPost("/api/mqtt/regClient", (RegClientInput client = null) =>
            {
                if (client == null || string.IsNullOrEmpty(client.AppId) || string.IsNullOrEmpty(client.UserName) ||
                    string.IsNullOrEmpty(client.Password) || client.IsAuth == null)
                    return Results.Json(new { isSuccess = false, message = "appid, username, password and isAuth are required" });
                if (clients.GetOrAdd(client.AppId, client).Password != client.Password)
                    return Results.Json(new { isSuccess = false, message = $"appid {client.AppId} is registered with another password" });
                return Results.Json(new { isSuccess = true });
            });
            return app;
        }
    }
}
