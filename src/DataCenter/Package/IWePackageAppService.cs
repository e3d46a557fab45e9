/*
 * Data-center contract for reading solution packages: either a full list, or, by package code, the
 * package data, its configuration XML or its detail.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Domain.Services;
using Abp.Web.Models;
using IwbZero.Extension;
using WePlatform.Configuration;
using WeEngine.CommonDto.WeInfo;

namespace WePlatform.DataCenter.Package
{
    /// <summary>
    /// DontWrapResult has ABP return these DTOs bare, without its standard result wrapper, so
    /// external callers read the DTO itself.
    /// </summary>
    [DontWrapResult]
    [ShowApi]
    public interface IWePackageAppService : IDataCenterAppService, IDomainService
    {
        /// <summary>
        /// 想外部提供求解方案列表
        /// </summary>
        Task<List<WePackageDto>> GetPackageInfos();

        /// <summary>
        /// 想外部提供求解方案数据
        /// </summary>
        /// <param name="no">求解方案编码</param>
        Task<WePackageDto> GetPackageInfo(string no);

        /// <summary>
        /// 想外部提供求解方案配置XMl
        /// </summary>
        /// <param name="no">求解方案编码</param>
        Task<WePackageXmlDto> GetPackageXml(string no);

        /// <summary>
        /// 获取求解方案详情
        /// </summary>
        /// <param name="no">求解方案编码</param>
        Task<WePackageDetailDto> GetPackageDetail(string no);
    }
}
