/*
 * Gives a messaging client its connection details after checking its application record. GetClient
 * looks the record up by AppId, rejects missing, locked or expired ones through CheckErrors, and
 * registers a not-yet-registered client with the message server's HTTP endpoint. It then returns
 * the broker address and port. The address and both ports are read from settings on every access,
 * so setting changes apply to the next call.
 */
using Abp.Auditing;
using Abp.Configuration;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using Abp.UI;
using System;
using System.Linq;
using System.Threading.Tasks;
using WeEngine.CommonDto;
using WePlatform.ThirdPartySystem;
using WePlatform.WeBase;
using WePlatform.WeLib;
using System.Dynamic;
using IwbZero.ToolCommon;
using IwbZero.ToolCommon.StringModel;

namespace WePlatform.DataCenter.MessageServer
{
    [DisableAuditing]
    public class MessageServerAppService : DataCenterAppServiceBase, IMessageServerAppService
    {
        public MessageServerAppService(
            ICacheManager cacheManager, 
            IRepository<ThirdPartySystemInfo, string> tpsRepository)
        {
            TpsRepository = tpsRepository;
            CacheManager = cacheManager;
        }

        private string ServiceIp
        {
            get
            {
                return SettingManager.GetSettingValue("MqttServiceIp");
            }
        }
        private int ServicePort
        {
            get
            {
                return GetServicePort();
            }
        }
        private int HttpServicePort//http方式连接端口号
        {
            get
            {
                return GetServicePort(true);
            }
        }
        /// <summary>
        /// Parses either the HTTP port setting or the plain port setting; a missing or non-numeric
        /// value yields 0, so "8080" gives 8080 but "abc" gives 0.
        /// </summary>
        private int GetServicePort(bool isHttp = false)
        {
            int port;
            if (int.TryParse(SettingManager.GetSettingValue(isHttp ? "HttpMqttServicePort" : "MqttServicePort"), out port))
            {
                return port;
            }
            return 0;
        }

        protected IRepository<ThirdPartySystemInfo, string> TpsRepository { get; }

        /// <summary>
        /// 查询客户端
        /// </summary>
        [DisableAuditing]
        public async Task<MsgClientDto> GetClient(string appId)
        {
            var entity = await TpsRepository.FirstOrDefaultAsync(a => a.AppId == appId);
            if (entity == null)
            {
                CheckErrors($"未查询到Id为【{appId}】的应用！");
                return null;
            }
            if (!entity.IsActive)
            {
                CheckErrors("应用已被锁定，请联系管理员！");
            }
            // Expiry compares dates only: an ExpiredDate of today still passes, only dates before
            // today are refused, and a null ExpiredDate never expires.
            if (entity.ExpiredDate != null && entity.ExpiredDate < DateTime.Now.Date)
            {
                CheckErrors("应用已过期，请联系管理员！");
            }

            // Registration posts the app id, name and SecretKey as JSON to the HTTP port. Success
            // is detected by finding "isSuccess":true in the raw reply, and only then is
            // IsRegistered saved. A failed call is therefore retried on the next request, while
            // the connection details are still returned.
            if (!entity.IsRegistered)
            {
                var strParam = JsonObjectHelper.Obj2String(new
                {
                    appid = entity.AppId,
                    username = entity.Name,
                    password = entity.SecretKey,
                    isAuth = 1//是否需要权限认证，1需要，0不需要
                });
                string strRtn = HttpHelper.RequestPost($"{ServiceIp}:{HttpServicePort}/api/mqtt/regClient", strParam);
                if (strRtn != null && strRtn.Contains("\"isSuccess\":true"))
                {
                    entity.IsRegistered = true;
                    await TpsRepository.UpdateAsync(entity);
                }
            }

            // ServerPort carries the plain setting port, not the HTTP port used for registration.
            return new MsgClientDto()
            {
                AppId = appId,
                Name = entity.Name,
                SecretKey = entity.SecretKey,
                ServerIp = ServiceIp,
                ServerPort = ServicePort
            };
        }
    }
}
