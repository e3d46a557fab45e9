/*
 * Serves create, update, delete, query, copy and solidify operations for scheme packages, each
 * guarded by a permission, along with detail, role and variable lookups. Most reads go through
 * Packages(), which includes the scene category and engine model so that DTO mapping can fill in
 * the model name and type. A package's model either comes from its stored configuration XML or is
 * assembled from library data. For the assembled case, package ContentInfo gives rounds and
 * blocks, blocks list flow numbers, flows give scenes, and scenes pull in behaviors, guides,
 * environment resources and roles. Solidifying checks that model, then inserts a solidified copy
 * plus its XML row; solidified packages refuse update and delete.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using IwbZero.AppServiceBase;
using IwbZero.Auditing;
using IwbZero.ToolCommon.StringModel;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using WeEngine.CommonDto.WeInfo;
using WeEngine.ComponentInfo;
using WeEngine.ModelInfo;
using WePlatform.Common;
using WePlatform.WeLib.EnvironResource;
using WePlatform.WeLib.Package.Dto;
using WePlatform.WeLib.Scene;

namespace WePlatform.WeLib.Package
{
    /// <summary>
    /// 方案包 应用程序
    /// </summary>
    [AbpAuthorize]
    [AuditLog("方案包")]
    public class PackageAppService : IwbAsyncCrudAppService<PackageInfo, PackageDto, string, IwbPagedRequestDto, PackageCreateDto, PackageUpdateDto>, IPackageAppService
    {
        /// <summary>
        /// Passes "Id" as the key field name to the base class; GetEntityByNo refuses to run when
        /// that name is empty, and package numbers are matched against Id.
        /// </summary>
        public PackageAppService(ICacheManager cacheManager, IRepository<PackageInfo, string> repository,
            IRepository<PackageXmlInfo> xmlRepository, IRepository<SceneFlowInfo, string> flowRepository,
            IRepository<SceneInfo, string> sceneRepository, IRepository<SceneBehaviorInfo> sbRepository,
            IRepository<GuideRelatedInfo> grRepository, IRepository<EnvironResourceRelatedInfo> errRepository,
            IRepository<EnvironResourceInfo, string> erRepository, IRepository<BehaviorRelateRoleInfo> brrRepository)
            : base(repository, "Id")
        {
            XmlRepository = xmlRepository;
            FlowRepository = flowRepository;
            SceneRepository = sceneRepository;
            SbRepository = sbRepository;
            GrRepository = grRepository;
            ErrRepository = errRepository;
            ErRepository = erRepository;
            BrrRepository = brrRepository;
            CacheManager = cacheManager;
        }

        /// <summary>
        /// Keys are not generated by the database: Create, Copy and Solidify each take the next
        /// record id from AppGuidManager for the ProjectPackage type before inserting.
        /// </summary>
        protected override bool KeyIsAuto { get; set; } = false;
        /// <summary>
        /// Holds the stored configuration rows that Solidify writes and ModelOf, FindXml and the
        /// solidified lookups read, matched to packages by PackageNo.
        /// </summary>
        protected IRepository<PackageXmlInfo> XmlRepository { get; }
        protected IRepository<SceneFlowInfo, string> FlowRepository { get; }
        protected IRepository<SceneInfo, string> SceneRepository { get; }
        protected IRepository<SceneBehaviorInfo> SbRepository { get; }
        protected IRepository<GuideRelatedInfo> GrRepository { get; }
        protected IRepository<EnvironResourceRelatedInfo> ErrRepository { get; }
        protected IRepository<EnvironResourceInfo, string> ErRepository { get; }
        protected IRepository<BehaviorRelateRoleInfo> BrrRepository { get; }

        #region 选择列表操作

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            var list = await Repository.GetAllListAsync();
            // The placeholder entry comes first with an empty value and is the preselected one, so
            // a form left without a choice posts an empty string.
            var selectList = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            foreach (var info in list)
            {
                selectList.Add(new SelectListItem { Value = info.Id, Text = info.PackageName });
            }
            return selectList;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var list = await Repository.GetAllListAsync();
            // Same placeholder as GetSelectList, built as raw option markup; both the id and the
            // name are HTML-encoded, so a name like A<B renders as text.
            var str = "<option value=\"\" selected>请选择...</option>";
            foreach (var info in list)
            {
                str += "<option value=\"" + WebUtility.HtmlEncode(info.Id) + "\">" + WebUtility.HtmlEncode(info.PackageName) + "</option>";
            }
            return str;
        }

        #endregion 选择列表操作

        #region 增删改查

        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Create")]
        public override async Task Create(PackageCreateDto input)
        {
            // New packages get a generated id and always start in the editing state, whatever
            // state the caller sent.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.ProjectPackage);
            input.PackageState = (int)PackageStateType.InEdit;
            await CreateEntity(input, true);
        }

        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Update")]
        public override async Task Update(PackageUpdateDto input)
        {
            var curEntity = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            // A missing row gives null here, which does not equal the solidified value, so only a
            // stored solidified package is blocked.
            if (curEntity?.PackageState == (int)DictConstants.IsSolidified.Solidified)
            {
                CheckErrors("方案包已固化，不能再操作！");
                return;
            }
            await UpdateEntity(input, curEntity);
        }

        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            var curEntity = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            // Same guard as Update: a stored solidified package cannot be deleted.
            if (curEntity?.PackageState == (int)DictConstants.IsSolidified.Solidified)
            {
                CheckErrors("方案包已固化，不能再操作！");
                return;
            }
            await base.Delete(input);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PagedResultDto<PackageDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            // The count is taken on the filtered query before sorting and paging, so 45 matching
            // rows with a page size of 10 still report 45 in total.
            var queryCount = await AsyncQueryableExecuter.CountAsync(query);
            var entities = await AsyncQueryableExecuter.ToListAsync(ApplyPaging(ApplySorting(query, input), input));
            return new PagedResultDto<PackageDto>(queryCount, entities.Select(MapToEntityDto).ToList());
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PackageDto> GetDto(EntityDto<string> input)
        {
            return MapToEntityDto(await GetEntity(input));
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PackageDto> GetDtoById(string id)
        {
            return MapToEntityDto(await GetEntityById(id));
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PackageDto> GetDtoByNo(string no)
        {
            return MapToEntityDto(await GetEntityByNo(no));
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PackageInfo> GetEntity(EntityDto<string> input)
        {
            // Delegates to GetEntityById so the entity is loaded with its category and engine
            // model.
            return await GetEntityById(input.Id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PackageInfo> GetEntityById(string id)
        {
            // Goes through Packages() rather than the bare repository so the navigation properties
            // read by MapToEntityDto are included.
            return await Packages().FirstOrDefaultAsync(a => a.Id == id);
        }

        /// <summary>
        /// 根据编号查询方案包（方案包编号即主键）
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public override async Task<PackageInfo> GetEntityByNo(string no)
        {
            //不允许不设置KeyFiledName值！
            if (string.IsNullOrEmpty(KeyFiledName))
                ThrowError("NoKeyFieldName");
            // The number is compared with Id because the package number is the primary key.
            return await Packages().FirstOrDefaultAsync(a => a.Id == no);
        }

        protected override IQueryable<PackageInfo> CreateFilteredQuery(IwbPagedRequestDto input)
        {
            // Starts from Packages() so the category path used by the conditions below is
            // available to the query.
            var query = Packages();
            if (input == null)
                return query;
            //场景类别按类别路径比对（含下级类别）。
            bool IsCategory(MultiSearchDto search) => search.KeyField?.ToLower() == "sceneCategory".ToLower();
            // Each non-empty search whose KeyField is sceneCategory, compared in lower case so
            // "SceneCategory" and "SCENECATEGORY" both match, adds its own condition; two such
            // searches must both match.
            foreach (var search in (input.SearchList ?? new List<MultiSearchDto>()).Where(s => !string.IsNullOrEmpty(s.KeyWords) && IsCategory(s)))
            {
                // Matching by containment on CategoryPath lets a parent category's number also
                // select packages filed under its subcategories.
                query = query.Where(a => a.SceneCategoryInfo.CategoryPath.Contains(search.KeyWords));
            }
            // IsCategory is handed to PagedRequestFilter.Of along with the input; when Of returns
            // null, only the category conditions apply.
            var exp = PagedRequestFilter.Of<PackageInfo>(input, IsCategory);
            return exp != null ? query.Where(exp) : query;
        }

        /// <summary>
        /// 想定模板名称与类型取自 EngineModelNo 对应的推演模型
        /// </summary>
        protected override PackageDto MapToEntityDto(PackageInfo entity)
        {
            var dto = base.MapToEntityDto(entity);
            if (dto != null)
            {
                // EngineModelInfo is only present when the entity was loaded with it; otherwise
                // the name is null and the type falls back to 0.
                dto.EngineModelName = entity.EngineModelInfo?.ModelName;
                dto.EngineModelType = entity.EngineModelInfo?.ModelType ?? 0;
            }
            return dto;
        }

        #endregion 增删改查

        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Copy")]
        [AuditLog("拷贝方案包")]
        public async Task Copy(EntityDto<string> input)
        {
            // Loaded through the bare repository, so the category and engine model includes are
            // not requested for this copy.
            var info = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (info == null)
            {
                CheckErrors($"没有查询到编号为{input.Id}的方案包！");
            }
            // The copy passes through the DTO and back, so only fields carried by both mappings
            // reach the new row.
            var newEntity = ObjectMapper.Map<PackageInfo>(MapToEntityDto(info));
            newEntity.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.ProjectPackage);
            // The name gets a suffix, so "Flood drill" becomes "Flood drill_副本", and the copy is
            // reset to the editing state.
            newEntity.PackageName += "_副本";
            newEntity.PackageState = (int)PackageStateType.InEdit;
            await Repository.InsertAsync(newEntity);
        }

        /// <summary>
        /// 固化方案包：生成一个已固化的副本（名称为 NewName），其配置XML存入 PackageXmlInfo；方案包不完整时返回 false
        /// </summary>
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Solidify")]
        [AuditLog("固化方案包")]
        public async Task<bool> Solidify(SolidifyDto input)
        {
            // Loaded with includes so that MapToEntityDto below can carry the engine model fields
            // into the copy.
            var info = await Packages().FirstOrDefaultAsync(a => a.Id == input.Id);
            if (info == null)
            {
                CheckErrors($"没有查询到编号为{input.Id}的方案包！");
                return false;
            }
            // The model is always assembled from library data here, even if a configuration XML
            // already exists for this package.
            var model = await BuildPackageModel(info);
            // An incomplete package returns false before anything is inserted.
            if (!IsComplete(info, model))
            {
                return false;
            }
            // The source package is left unchanged; a new row with a fresh id becomes the
            // solidified version.
            var package = ObjectMapper.Map<PackageInfo>(MapToEntityDto(info));
            package.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.ProjectPackage);
            package.PackageName = StringHelper.IsEmpty(input.NewName) ? info.PackageName : input.NewName;
            package.PackageState = (int)DictConstants.IsSolidified.Solidified;
            // The model takes the new id and name before serialising, so the XML describes the
            // solidified copy rather than the source.
            model.Id = package.Id;
            model.Name = package.PackageName;
            var xml = model.Package2Xml();
            // PackageNo ties the XML row to the new package; FindXml and ModelOf look it up by
            // this number.
            xml.PackageNo = package.Id;
            // The package row is inserted first, then its XML row, both within this one call.
            await Repository.InsertAsync(package);
            await XmlRepository.InsertAsync(ObjectMapper.Map<PackageXmlInfo>(new PackageXmlDto(xml)));
            return true;
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public async Task<PackageDetailDto> Detail(string no)
        {
            var package = await Find(no);
            // DetailOf receives the XML model when one exists; otherwise it receives the model
            // built from library data.
            return DetailOf(package, await ModelOf(package));
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public async Task<List<ComponentVariable>> GetVariable(string no)
        {
            var model = await ModelOf(await Find(no));
            // Variables are flattened across all components; a component whose Variables is null
            // contributes nothing.
            return model.Components.SelectMany(a => a.Variables ?? new List<ComponentVariable>()).ToList();
        }

        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Update")]
        [AuditLog("设置评估角色")]
        public async Task SetAssessRole(AssessRoleDto input)
        {
            // Only the three assessment fields are overwritten; all other package fields keep
            // their stored values.
            var info = await Find(input.Id);
            info.AssessRoleNos = input.AssessRoleNos;
            info.AssessRoleNames = input.AssessRoleNames;
            info.AssessAuto = input.AssessAuto;
            await Repository.UpdateAsync(info);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public async Task<AssessRoleDto> GetPackageRoles(string no)
        {
            var package = await Find(no);
            // Roles come from ModelOf, so a package with XML reports the roles stored there rather
            // than the current library links.
            var roles = (await ModelOf(package)).AllRoles;
            return new AssessRoleDto
            {
                Id = package.Id,
                AllRoles = roles,
                AllRoleNames = roles.Select(a => a.Name).ToList(),
                AssessRoleNos = package.AssessRoleNos,
                AssessRoleNames = package.AssessRoleNames,
                AssessAuto = package.AssessAuto
            };
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.PackageMg.Query")]
        public async Task<bool> PackageVerify(string no)
        {
            var package = await Find(no);
            // Verification rebuilds from library data each time and applies the same check that
            // Solidify uses.
            return IsComplete(package, await BuildPackageModel(package));
        }

        /// <summary>
        /// 固化方案包的全部角色（数据中心用，取自固化的XML）
        /// </summary>
        public async Task<List<WeRoleDto>> GetPackageRoleLists(string no)
        {
            // Reads only the stored XML, so the roles are those captured at solidification.
            return XmlModel(await FindXml(no)).AllRoles.Select(a => new WeRoleDto { Id = a.Id, RoleName = a.Name }).ToList();
        }

        /// <summary>
        /// 固化方案包详情（数据中心用，取自固化的XML）
        /// </summary>
        public async Task<PackageDetailDto> GetSolidifiedPackageDetail(string no)
        {
            // Both conditions must hold: the package exists in the solidified state, and an XML
            // row exists for its number; otherwise an error is reported.
            var package = await Packages().FirstOrDefaultAsync(a => a.Id == no && a.PackageState == (int)DictConstants.IsSolidified.Solidified);
            var xml = package == null ? null : await FindXml(no);
            if (xml == null)
            {
                CheckErrors($"未查询到编号为【{no}】的方案包详情，请确认方案包已固化！");
                return null;
            }
            return DetailOf(package, XmlModel(xml));
        }

        private IQueryable<PackageInfo> Packages()
        {
            // Includes the category needed by category filtering and the engine model read by
            // MapToEntityDto.
            return Repository.GetAllIncluding(a => a.SceneCategoryInfo, a => a.EngineModelInfo);
        }

        private async Task<PackageInfo> Find(string no)
        {
            var package = await Packages().FirstOrDefaultAsync(a => a.Id == no);
            if (package == null)
            {
                CheckErrors($"没有查询到编号为{no}的方案包！");
            }
            return package;
        }

        /// <summary>
        /// 固化所需：推演模型、评估模型，至少一个情景，且每个情景都在库中并带有行为
        /// </summary>
        private static bool IsComplete(PackageInfo package, PackageModel model)
        {
            // A scene whose library row was missing has null Children after BuildPackageModel, and
            // a scene without behavior links has an empty list; either makes the package
            // incomplete, so three scenes with one lacking behaviors gives false.
            var scenes = model.AllSceneModels;
            return package.EngineModelNo.IsNotEmpty() && package.EvalModelNo.IsNotEmpty()
                && scenes.Any() && scenes.All(a => a.Children != null && a.Children.Any());
        }

        /// <summary>
        /// 有配置XML（已固化或由推演结果导入）的取XML，否则由库中数据组装
        /// </summary>
        private async Task<PackageModel> ModelOf(PackageInfo package)
        {
            var xml = await FindXml(package.Id);
            // A stored XML takes precedence over live library data.
            return xml != null ? XmlModel(xml) : await BuildPackageModel(package);
        }

        private Task<PackageXmlInfo> FindXml(string no)
        {
            // Returns the first XML row for the number, or null when none exists.
            return XmlRepository.FirstOrDefaultAsync(a => a.PackageNo == no);
        }

        private static PackageModel XmlModel(PackageXmlInfo xml)
        {
            // The row is serialised to JSON and read back as WePackageXmlDto, carrying the values
            // across by property name; a null result becomes an empty dto.
            return new PackageModel().BuildPackageModelByXml(JsonObjectHelper.Str2Obj<WePackageXmlDto>(JsonObjectHelper.Obj2String(xml)) ?? new WePackageXmlDto());
        }

        private PackageDetailDto DetailOf(PackageInfo package, PackageModel model)
        {
            // Roles are reshaped into WeRoleDto id and name pairs; the remaining lists are passed
            // through from the model unchanged.
            return new PackageDetailDto
            {
                PackageNo = package.Id,
                Detail = MapToEntityDto(package),
                AllRoles = model.AllRoles.Select(a => new WeRoleDto { Id = a.Id, RoleName = a.Name }).ToList(),
                AssessRoleNames = package.AssessRoleNames,
                Flows = model.AllSceneFlowModels,
                Scenes = model.AllSceneModels,
                Behaviors = model.AllBehaviorModels,
                Guides = model.Guides,
                EnvironResources = model.EnvironResources,
                Components = model.Components
            };
        }

        /// <summary>
        /// 由方案包的 ContentInfo（轮次、区块及其 FlowNos）组装方案包模型：情景流取自情景流的 ContentInfo，
        /// 情景、行为（权重）、引导、环境资源与角色取自库中，组件取自方案包的 ComponentInfo
        /// </summary>
        private async Task<PackageModel> BuildPackageModel(PackageInfo package)
        {
            // If parsing ContentInfo gives null, an empty model is used instead, so the id, name
            // and category below are still set.
            var model = JsonObjectHelper.Str2Obj<PackageModel>(package.ContentInfo) ?? new PackageModel();
            model.Id = package.Id;
            model.Name = package.PackageName;
            model.SceneCategory = package.SceneCategory;
            // Null rounds and null block lists are replaced with empty lists, so the loops below
            // run zero times instead of failing.
            model.Children = model.Children ?? new List<RoundModel>();
            model.Components = JsonObjectHelper.Str2Obj<List<EngineComponent>>(package.ComponentInfo) ?? new List<EngineComponent>();
            foreach (var block in model.Children.SelectMany(a => a.Children ?? new List<BlockModel>()))
            {
                // Any flow children parsed from ContentInfo are discarded; only the numbers in
                // FlowNos decide the block's flows.
                block.Children = new List<SceneFlowModel>();
                // FlowNos is split on commas, so "F1,F2" queries F1 and then F2 one at a time; a
                // number with no flow row is skipped.
                foreach (var flowNo in StringHelper.StrToArray(block.FlowNos, ","))
                {
                    var flow = await FlowRepository.FirstOrDefaultAsync(a => a.Id == flowNo);
                    if (flow == null)
                        continue;
                    var flowModel = JsonObjectHelper.Str2Obj<SceneFlowModel>(flow.ContentInfo) ?? new SceneFlowModel();
                    flowModel.Id = flow.Id;
                    flowModel.No = flow.Id;
                    flowModel.Name = flow.FlowName;
                    flowModel.SceneCategory = flow.SceneCategory;
                    // Paths chain with underscores: block path "R1_B1" and flow "F2" give
                    // "R1_B1_F2", and the block path is kept as ParentPath.
                    flowModel.Path = block.Path + "_" + flow.Id;
                    flowModel.ParentPath = block.Path;
                    block.Children.Add(flowModel);
                }
            }
            // Read only after every block's flows have been attached.
            var scenes = model.AllSceneModels;
            foreach (var scene in scenes)
            {
                var info = await SceneRepository.FirstOrDefaultAsync(a => a.Id == scene.Id);
                // Children is cleared first, so a scene missing from the library ends with null
                // children, which IsComplete treats as incomplete.
                scene.Children = null;
                if (info == null)
                    continue;
                scene.Name = info.Name;
                scene.SceneCategory = info.SceneCategory;
                scene.SceneTag = info.SceneTag;
                scene.SceneType = info.SceneType;
                scene.Description = info.Description;
                // One query per scene loads its behavior links together with each behavior row.
                // The weight comes from the link, so the same behavior can carry different weights
                // in two scenes; a scene path P and behavior B9 give the path P_B9.
                scene.Children = (await SbRepository.GetAllIncluding(a => a.BehaviorInfo).Where(a => a.SceneNo == info.Id).ToListAsync())
                    .Select(a => new BehaviorModel
                    {
                        Id = a.BehaviorNo,
                        No = a.BehaviorNo,
                        Name = a.BehaviorInfo.BehaviorName,
                        SceneCategory = a.BehaviorInfo.SceneCategory,
                        Description = a.BehaviorInfo.Description,
                        Weights = a.BehaviorWeight,
                        Path = scene.Path + "_" + a.BehaviorNo,
                        ParentPath = scene.Path
                    }).ToList();
            }
            // These scene numbers still include scenes that were not found in the library.
            var sceneNos = scenes.Select(a => a.Id).ToList();
            // Taken after the scene loop so that it sees the behaviors just attached.
            var behaviorNos = model.AllBehaviorModels.Select(a => a.Id).ToList();
            // Cast outside the query so the expression compares against a captured int.
            var sceneType = (int)DataLibType.Scene;
            // Only guide links of the scene type whose RelatedNo is one of these scenes are used.
            // A guide linked to several scenes is grouped by id, and its first copy supplies the
            // name and description.
            model.Guides = (await GrRepository.GetAllIncluding(a => a.GuideInfo)
                    .Where(a => a.RelatedType == sceneType && sceneNos.Contains(a.RelatedNo)).ToListAsync())
                .Select(a => a.GuideInfo).Where(a => a != null).GroupBy(a => a.Id)
                .Select(g => new GuideModel { Id = g.Key, No = g.Key, Name = g.First().Name, Description = g.First().Description }).ToList();
            // A resource link may point at either a scene or a behavior, so this list can hold the
            // same resource number more than once.
            var resourceNos = await ErrRepository.GetAll()
                .Where(a => sceneNos.Contains(a.RelatedNo) || behaviorNos.Contains(a.RelatedNo)).Select(a => a.EnvironResourceNo).ToListAsync();
            // Filtering resource rows by the number list yields each resource row once, even when
            // it was linked several times.
            model.EnvironResources = (await ErRepository.GetAllListAsync(a => resourceNos.Contains(a.Id)))
                .Select(a => new EnvironResourceModel { Id = a.Id, No = a.Id, Name = a.ResourceName, Description = a.Description }).ToList();
            // Role links for the collected behaviors are grouped by RoleNo so each role appears
            // once; the name comes from the first link's role and is null when that role row is
            // not loaded.
            model.AllRoles = (await BrrRepository.GetAllIncluding(a => a.RoleInfo).Where(a => behaviorNos.Contains(a.BehaviorNo)).ToListAsync())
                .GroupBy(a => a.RoleNo)
                .Select(g => new RoleModel { Id = g.Key, No = g.Key, Name = g.First().RoleInfo?.RoleName }).ToList();
            return model;
        }
    }
}
