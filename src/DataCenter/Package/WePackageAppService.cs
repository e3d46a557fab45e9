/*
 * Read-only feed of packages in the Solidified state for outside consumers: a list of all of them,
 * one package's summary, its stored XML set, and a full detail built from PackageAppService. The
 * summary and the XML set are cached in the shared "WePlatformPackageCache" under keys prefixed
 * "P" and "PX", so repeated calls skip the database while the entries stay cached. The list and
 * the detail are not cached here.
 */
using Abp.Auditing;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using Abp.UI;
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using WeEngine.CommonDto;
using WeEngine.CommonDto.WeInfo;
using WePlatform.Authorization.Users;
using WePlatform.Common;
using WePlatform.ThirdPartySystem;
using WePlatform.WeBase;
using WePlatform.WeLib;
using WePlatform.WeLib.Package;
using WePlatform.WeLib.Scene;

namespace WePlatform.DataCenter.Package
{
    [DisableAuditing]
    public class WePackageAppService : DataCenterAppServiceBase, IWePackageAppService
    {
        /// <summary>
        /// Dependencies are injected; the cache manager is assigned onto the inherited CacheManager
        /// that the caching methods read.
        /// </summary>
        public WePackageAppService(
            IRepository<PackageXmlInfo> xmlRepository,
            IRepository<PackageInfo, string> packageRepository,
            PackageAppService packageApp,
            Abp.Runtime.Caching.ICacheManager cacheManager,
            IRepository<SceneFlowInfo, string> flowRepository,
            IRepository<SceneInfo,string> sceneRepository)
        {
            XmlRepository = xmlRepository;
            PackageRepository = packageRepository;
            PackageApp = packageApp;
            FlowRepository = flowRepository;
            SceneRepository = sceneRepository;
            CacheManager = cacheManager;
        }

        protected IRepository<PackageXmlInfo> XmlRepository { get; }
        protected IRepository<PackageInfo, string> PackageRepository { get; }
        protected IRepository<SceneFlowInfo, string> FlowRepository { get; }
        protected IRepository<SceneInfo, string> SceneRepository { get; }
        protected PackageAppService PackageApp { get; }

        /// <summary>
        /// 查询方案固化包列表（只返回固化过的，状态为2）
        /// </summary>
        public async Task<List<WePackageDto>> GetPackageInfos()
        {
            // Projects straight into WePackageDto inside the query, so only solidified rows are
            // read and the category and engine model names come from the related records.
            return await PackageRepository.GetAllIncluding(a => a.SceneCategoryInfo, a => a.EngineModelInfo, a => a.EngineModelInfo.EngineInfo)
                .Where(a => a.PackageState == (int)DictConstants.IsSolidified.Solidified)
                .Select(a => new WePackageDto
                {
                    Id = a.Id,
                    PackageName = a.PackageName,
                    SceneCategory = a.SceneCategory,
                    SceneCategoryName = a.SceneCategoryInfo.CategoryName,
                    Variable = a.Variable,
                    EngineModelNo = a.EngineModelNo,
                    EngineModelName = a.EngineModelInfo.ModelName,
                    EngineModelType = a.EngineModelInfo.ModelType,
                    AssessRoleNames = a.AssessRoleNames,
                    AssessAuto = a.AssessAuto
                })
                .ToListAsync();
        }

        /// <summary>
        /// 查询方案固化包XML（根据方案包编号）
        /// </summary>
        public async Task<WePackageDto> GetPackageInfo(string no)
        {
            // GetAsync runs the factory only when key "P"+no is absent and then stores its result;
            // for example, no "A1" uses key "PA1", which never meets the XML method's "PXA1" even
            // though both share one cache.
            return await CacheManager.GetCache("WePlatformPackageCache").AsTyped<string, WePackageDto>().GetAsync("P" + no, async () =>
            {
                var one = await PackageRepository.GetAllIncluding(a => a.SceneCategoryInfo, a => a.EngineModelInfo, a => a.EngineModelInfo.EngineInfo).
                Where(a => a.PackageState == (int)DictConstants.IsSolidified.Solidified)
                .Where(a => a.Id == no)
                .Select(a => new WePackageDto
                {
                    Id = a.Id,
                    PackageName = a.PackageName,
                    SceneCategory = a.SceneCategory,
                    SceneCategoryName = a.SceneCategoryInfo.CategoryName,
                    EngineModelNo = a.EngineModelNo,
                    EngineModelType = a.EngineModelInfo.ModelType,
                    EngineModelName = a.EngineModelInfo.ModelName,
                    AssessAuto = a.AssessAuto,
                    AssessRoleNames = a.AssessRoleNames,
                    Variable = a.Variable,
                }).FirstOrDefaultAsync();

                // A package that exists but is not solidified is treated like a missing one,
                // because the state filter runs before the id match.
                if (one == null)
                {
                    CheckErrors($"未查询到编号为【{no}】的方案包信息！");
                    return null;
                }
                // With no assessment roles recorded, the full role list from PackageAppService is
                // attached; when roles are recorded, AllRoles is left unset. The attached list is
                // cached with the rest of the entry.
                if (string.IsNullOrEmpty(one.AssessRoleNames)) //方案包未维护考核角色的要查询全部角色
                {
                    one.AllRoles = await PackageApp.GetPackageRoleLists(no);
                }
                return one;
            });

        }

        /// <summary>
        /// 查询方案固化包XML（根据方案包编号）
        /// </summary>
        public async Task<WePackageXmlDto> GetPackageXml(string no)
        {
            // Uses the same cache as GetPackageInfo, through a typed view holding WePackageXmlDto
            // under "PX"+no; the XML row is matched by PackageNo alone, with no state filter.
            return await CacheManager.GetCache("WePlatformPackageCache").AsTyped<string, WePackageXmlDto>().GetAsync($"PX" + no, async () =>
                {
                    var xml = await XmlRepository.FirstOrDefaultAsync(a => a.PackageNo == no);

                    if (xml == null)
                    {
                        CheckErrors($"未查询到编号为【{no}】的方案包详情，请确认方案包已固化！");
                        return null;
                    }
                    // Copies each stored XML part and the role list into a new DTO, which is what
                    // the cache keeps.
                    return new WePackageXmlDto()
                    {
                        PackageNo = xml.PackageNo,
                        PackageXml = xml.PackageXml,
                        FlowXml = xml.FlowXml,
                        SceneXml = xml.SceneXml,
                        BehaviorXml = xml.BehaviorXml,
                        ComponentXml = xml.ComponentXml,
                        EnvironResourceXml = xml.EnvironResourceXml,
                        GuideXml = xml.GuideXml,
                        AllRoles = xml.AllRoles
                    };
                });
        }

        /// <summary>
        /// 查询方案固化包详情（根据方案包编号）
        /// </summary>
        public async Task<WePackageDetailDto> GetPackageDetail(string no)
        {
            // Delegates loading to PackageAppService.GetSolidifiedPackageDetail; a null result is
            // passed on as null.
            var package = await PackageApp.GetSolidifiedPackageDetail(no);
            if (package == null)
            {
                return null;
            }

            // Reshapes the result. AllRoleNames joins the roles' ToString values with commas, so
            // roles R1 and R2 give "R1,R2". Detail.AllRoles is taken from the package level, not
            // from package.Detail.
            return new WePackageDetailDto
            {
                PackageNo = package.PackageNo,
                AssessRoleNames = package.AssessRoleNames,
                AllRoleNames = string.Join(",", package.AllRoles.Select(a => a.ToString()).ToArray()),

                Detail = new WePackageDto()
                {
                    Id = package.Detail.Id,
                    PackageName = package.Detail.PackageName,
                    SceneCategory = package.Detail.SceneCategory,
                    SceneCategoryName = package.Detail.SceneCategoryName,
                    EngineModelNo = package.Detail.EngineModelNo,
                    EngineModelType = package.Detail.EngineModelType,
                    EngineModelName = package.Detail.EngineModelName,
                    AllRoles = package.AllRoles,
                    AssessAuto = package.Detail.AssessAuto,
                    AssessRoleNames = package.Detail.AssessRoleNames,
                    Variable = package.Detail.Variable
                },

                Scenes = package.Scenes,
                Behaviors = package.Behaviors,
                Guides = package.Guides,
                EnvironResources = package.EnvironResources
            };
        }
    }
}
