// SKELETON (to be replaced by the packages issue's full implementation)
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using IwbZero.AppServiceBase;
using Microsoft.AspNetCore.Mvc.Rendering;
using WeEngine.CommonDto.WeInfo;
using WeEngine.ComponentInfo;
using WePlatform.WeLib.Package.Dto;

namespace WePlatform.WeLib.Package
{
    public class PackageAppService : IwbAsyncCrudAppService<PackageInfo, PackageDto, string, IwbPagedRequestDto, PackageCreateDto, PackageUpdateDto>, IPackageAppService
    {
        public PackageAppService(ICacheManager cacheManager, IRepository<PackageInfo, string> repository) : base(repository, "Id")
        {
            CacheManager = cacheManager;
        }

        protected override bool KeyIsAuto { get; set; } = false;

        public override Task<List<SelectListItem>> GetSelectList() => throw new System.NotImplementedException();
        public override Task<string> GetSelectStr() => throw new System.NotImplementedException();
        public override Task Create(PackageCreateDto input) => throw new System.NotImplementedException();
        public override Task Update(PackageUpdateDto input) => throw new System.NotImplementedException();
        public Task Copy(EntityDto<string> input) => throw new System.NotImplementedException();
        public Task<bool> Solidify(SolidifyDto input) => throw new System.NotImplementedException();
        public Task<PackageDetailDto> Detail(string no) => throw new System.NotImplementedException();
        public Task<List<ComponentVariable>> GetVariable(string no) => throw new System.NotImplementedException();
        public Task SetAssessRole(AssessRoleDto input) => throw new System.NotImplementedException();
        public Task<AssessRoleDto> GetPackageRoles(string no) => throw new System.NotImplementedException();
        public Task<bool> PackageVerify(string no) => throw new System.NotImplementedException();
        public Task<List<WeRoleDto>> GetPackageRoleLists(string no) => throw new System.NotImplementedException();
        public Task<PackageDetailDto> GetSolidifiedPackageDetail(string no) => throw new System.NotImplementedException();
    }
}
