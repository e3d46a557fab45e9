/*
 * Data-center contract that exports deduction results as a solution package and reads a package
 * back by its code.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Domain.Services;
using Abp.Web.Models;
using WePlatform.DataCenter.SjPackage.Dto;
using IwbZero.Extension;
using WePlatform.Configuration;

namespace WePlatform.DataCenter.SjPackage
{
    /// <summary>
    /// Query and QueryByNo both look up by package code, one inside an EntityDto and one as a plain
    /// string, and return SjExportPackage, the same type Export takes.
    /// </summary>
    [DontWrapResult]
    public interface ISjPackageAppService : IDataCenterAppService, IDomainService
    {
        /// <summary>
        /// 推演结果导出求解方案
        /// </summary>
        Task<string> Export(SjExportPackage input);

        /// <summary>
        /// 查询求解方案详细信息
        /// </summary>
        /// <param name="input">求解方案编码</param>
        Task<SjExportPackage> Query(EntityDto<string> input);

        /// <summary>
        /// 查询求解方案详细信息
        /// </summary>
        /// <param name="no">求解方案编码</param>
        Task<SjExportPackage> QueryByNo(string no);
    }
}
