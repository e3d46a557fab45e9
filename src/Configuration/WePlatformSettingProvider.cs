/*
 * Declares the application settings and their default values as strings. Only App.UiTheme is given
 * tenant and user scopes and is sent to clients.
 */
using System.Collections.Generic;
using Abp.Configuration;

namespace WePlatform.Configuration
{
    /// <summary>
    /// 系统设置定义及默认值；消息服务地址默认指向本机
    /// </summary>
    public class WePlatformSettingProvider : SettingProvider
    {
        public override IEnumerable<SettingDefinition> GetSettingDefinitions(SettingDefinitionProviderContext context)
        {
            // Port defaults are held as text, such as "1883"; every setting except the theme keeps
            // SettingDefinition's default scope.
            return new[]
            {
                new SettingDefinition("App.UiTheme", "red",
                    scopes: SettingScopes.Application | SettingScopes.Tenant | SettingScopes.User, isVisibleToClients: true),
                new SettingDefinition("MqttServiceIp", "127.0.0.1"),
                new SettingDefinition("MqttServicePort", "1883"),
                new SettingDefinition("HttpMqttServicePort", "5081"),
                new SettingDefinition("LoginImage", ""),
                new SettingDefinition("HomeImage", "")
            };
        }
    }
}
