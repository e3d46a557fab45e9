using Abp.Runtime.Caching;
using Abp.UI;
using Abp.Web.Models;
using IwbZero.AppServiceBase;
using WePlatform.CommonManager.AppGuids;
using WePlatform.CommonManager.Notifications;
using WePlatform.CommonManager.States;

namespace WePlatform.DataCenter
{
    // The data-centre interfaces say DontWrapResult, which ABP on ASP.NET Core reads from the class only; errors stay
    // wrapped so that a refusal keeps its message.
    [DontWrapResult(WrapOnError = true)]
    public abstract class DataCenterAppServiceBase : CalrivexZeroAppServiceBase
    {
        /// <summary>
        /// The cache manager may be null, so derived services must not assume a cache.
        /// </summary>
        protected DataCenterAppServiceBase(ICacheManager cacheManager = null)
        {
            CacheManager = cacheManager;

            // Null-object defaults let the base work before real managers are injected through the
            // public setters.
            StatesManager = NullStatesManager.Instance;

            AppGuidManager = NullAppGuidManager.Instance;

            NoticeManager = NullNotificationManager.Instance;
        }

        ///<summary>
        /// 通知服务
        ///</summary>
        public INotificationManager NoticeManager { get; set; }

        /// <summary>
        /// 状态服务
        /// </summary>
        public IStatesManager StatesManager { get; set; }

        /// <summary>
        /// Guid 生成服务
        /// </summary>
        public IAppGuidManager AppGuidManager { get; set; }


        /// <summary>
        /// Turns validation errors into UserFriendlyException so the message reaches the user as
        /// readable text.
        /// </summary>
        protected override void CheckErrors(string error)
        {
            throw new UserFriendlyException(error);
        }

    }
}
