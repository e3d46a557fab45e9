/*
 * Data-center contract that returns the client render object for a given application Id.
 */
using System.Threading.Tasks;
using Abp.Domain.Services;
using Abp.Web.Models;
using IwbZero.Extension;
using WePlatform.Configuration;
using WeEngine.CommonDto;

namespace WePlatform.DataCenter.MessageServer
{
    /// <summary>
    /// DontWrapResult makes ABP return the DTO bare, without its usual response envelope.
    /// </summary>
    [DontWrapResult]
    [ShowApi]
    public interface IMessageServerAppService : IDataCenterAppService, IDomainService
    {
        /// <summary>
        /// 获取客户端渲染对象
        /// </summary>
        /// <param name="appId">应用Id</param>
        Task<MsgClientDto> GetClient(string appId);
    }
}
