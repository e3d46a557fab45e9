/*
 * Settings CRUD keyed by long, plus calls that change the login and home background images and
 * refresh cached or language data.
 */
using System.Threading.Tasks;
using IwbZero.AppServiceBase;
using WePlatform.BaseSystem.Settings.Dto;

namespace WePlatform.BaseSystem.Settings
{
    /// <summary>
    /// Of the calls declared here, only LangRefresh returns void rather than a Task, so callers
    /// cannot await it.
    /// </summary>
    public interface ISettingsAppService : ICalrivexZeroAsyncCrudAppService<SettingDto, long, IwbPagedRequestDto, SettingCreateDto, SettingUpdateDto>
    {
        /// <summary>
        /// 修改登录背景图
        /// </summary>
        Task LoginImage(ImageDto input);

        /// <summary>
        /// 修改首页背景图
        /// </summary>
        Task HomeImage(ImageDto input);

        /// <summary>
        /// 缓存刷新
        /// </summary>
        Task CacheRefresh(string id);

        /// <summary>
        /// 语言刷新
        /// </summary>
        void LangRefresh();
    }
}
