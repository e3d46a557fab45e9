using Abp.Application.Services;

namespace WePlatform.Configuration
{
    /// <summary>
    /// 数据中心服务：供外部引擎调用
    /// </summary>
    public interface IDataCenterAppService : IApplicationService
    {
    }
}
