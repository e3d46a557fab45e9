/*
 * Saves the signed-in user's chosen UI theme as their per-user "App.UiTheme" setting;
 * [AbpAuthorize] makes ABP reject anonymous callers, so the session carries a user.
 */
using Abp.Authorization;
using Abp.Runtime.Session;
using System;
using System.Threading.Tasks;
using WePlatform.BaseSystem.Configuration.Dto;

namespace WePlatform.BaseSystem.Configuration
{
    [AbpAuthorize]
    public class ConfigurationAppService : CalrivexAppServiceBase, IConfigurationAppService
    {
        public async Task ChangeUiTheme(ChangeUiThemeInput input)
        {
            await SettingManager.ChangeSettingForUserAsync(AbpSession.ToUserIdentifier(), "App.UiTheme", input.Theme);
        }
    }
}
