using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WeEngine.ComponentInfo;
using WePlatform.WeLib.Package.Dto;

namespace WePlatform.WeLib.Package
{
    /// <summary>
    /// Solution packages keyed by string Id. Copy takes an Id, while Detail, GetVariable,
    /// GetPackageRoles and PackageVerify take the package code. Solidify and PackageVerify report
    /// their outcome as a bool. GetVariable returns the engine's ComponentVariable output
    /// variables. Assessment roles are set with SetAssessRole and read back with GetPackageRoles.
    /// </summary>
    public interface IPackageAppService : ICalrivexZeroAsyncCrudAppService<PackageDto, string, IwbPagedRequestDto,
        PackageCreateDto, PackageUpdateDto>
    {
        /// <summary>
        /// 求解方案的复制
        /// </summary>
        Task Copy(EntityDto<string> input);

        /// <summary>
        /// 求解方案的固化
        /// </summary>
        Task<bool> Solidify(SolidifyDto input);

        /// <summary>
        /// 查看求解方案详情
        /// </summary>
        Task<PackageDetailDto> Detail(string no);

        /// <summary>
        /// 获取求解方案的输出变量
        /// </summary>
        Task<List<ComponentVariable>> GetVariable(string no);

        /// <summary>
        /// 设置评估角色
        /// </summary>
        Task SetAssessRole(AssessRoleDto input);

        /// <summary>
        /// 获取求解方案评估角色
        /// </summary>
        Task<AssessRoleDto> GetPackageRoles(string no);

        /// <summary>
        /// 求解方案功能校验
        /// </summary>
        Task<bool> PackageVerify(string no);

        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<PackageInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<PackageInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<PackageInfo> GetEntityByNo(string no);
    }
}
