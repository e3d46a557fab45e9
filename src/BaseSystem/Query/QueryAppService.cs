/*
 * Gathers the drop-down, tree and query endpoints the pages use. Most methods hand off to the
 * matching app service's GetSelectList, GetSelectStr or GetAll. The category-filtered lists, the
 * plan tree, the environment resources and the enum lists query repositories or enums here and
 * build HTML option strings through Options, which always starts with the Placeholder option. The
 * class-level AbpAuthorize requires a signed-in user but names no permission for these methods,
 * and auditing is off for the whole class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using IwbZero.AppServiceBase;
using IwbZero.ToolCommon.StringModel;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using WePlatform.Authorization.Users;
using WePlatform.BaseSystem.Users.Dto;
using WePlatform.WeBase;
using WePlatform.WeBase.BehaviorRole;
using WePlatform.WeBase.SceneCategory;
using WePlatform.WeLib;
using WePlatform.WeLib.Behavior;
using WePlatform.WeLib.EnvironResource;
using WePlatform.WeLib.Guide;
using WePlatform.WeLib.Guide.Dto;
using WePlatform.WeLib.Knowledge;
using WePlatform.WeLib.Knowledge.Plan;
using WePlatform.WeLib.Knowledge.Plan.Dto;
using WePlatform.WeLib.Scene;
using WePlatform.WeLib.Scene.Dto;
using WePlatform.WeLib.SceneFlow;
using WePlatform.WeLib.SceneFlow.Dto;
using WePlatform.WeModel.Component;
using WePlatform.WeModel.Engine;
using WePlatform.WeModel.Eval;
using WePlatform.WeModel.Model;
using WePlatform.WeModel.Target;

namespace WePlatform.BaseSystem.Query
{
    /// <summary>
    /// 下拉菜单、树与查询
    /// </summary>
    [AbpAuthorize]
    [DisableAuditing]
    public class QueryAppService : CalrivexAppServiceBase, IQueryAppService
    {
        /// <summary>
        /// Leading, preselected empty option that Options puts before every generated list.
        /// </summary>
        private const string Placeholder = "<option value=\"\" selected>请选择...</option>";

        public QueryAppService(ISceneCategoryAppService categoryApp, IBehaviorRoleAppService roleApp,
            IBehaviorAppService behaviorApp, ISceneAppService sceneApp, ISceneFlowAppService flowApp,
            IPromptAppService guideApp, IKnowledgeAppService knowledgeApp, IEngineComponentAppService componentApp,
            IEngineAppService engineApp, IEngineModelAppService modelApp, IEvalModelAppService evalModelApp,
            IEvalTargetAppService evalTargetApp, IRepository<SceneCategoryInfo, string> categoryRepository,
            IRepository<RoleRelateCategoryInfo> roleCategoryRepository, IRepository<BehaviorInfo, string> behaviorRepository,
            IRepository<SceneInfo, string> sceneRepository, IRepository<SceneFlowInfo, string> flowRepository,
            IRepository<EmergencyPlanInfo, string> planRepository, IRepository<EnvironResourceInfo, string> environRepository)
        {
            // Dependencies are only stored here; each method uses the ones it needs.
            CategoryApp = categoryApp;
            RoleApp = roleApp;
            BehaviorApp = behaviorApp;
            SceneApp = sceneApp;
            FlowApp = flowApp;
            GuideApp = guideApp;
            KnowledgeApp = knowledgeApp;
            ComponentApp = componentApp;
            EngineApp = engineApp;
            ModelApp = modelApp;
            EvalModelApp = evalModelApp;
            EvalTargetApp = evalTargetApp;
            CategoryRepository = categoryRepository;
            RoleCategoryRepository = roleCategoryRepository;
            BehaviorRepository = behaviorRepository;
            SceneRepository = sceneRepository;
            FlowRepository = flowRepository;
            PlanRepository = planRepository;
            EnvironRepository = environRepository;
        }

        protected ISceneCategoryAppService CategoryApp { get; }
        protected IBehaviorRoleAppService RoleApp { get; }
        protected IBehaviorAppService BehaviorApp { get; }
        protected ISceneAppService SceneApp { get; }
        protected ISceneFlowAppService FlowApp { get; }
        protected IPromptAppService GuideApp { get; }
        protected IKnowledgeAppService KnowledgeApp { get; }
        protected IEngineComponentAppService ComponentApp { get; }
        protected IEngineAppService EngineApp { get; }
        protected IEngineModelAppService ModelApp { get; }
        protected IEvalModelAppService EvalModelApp { get; }
        protected IEvalTargetAppService EvalTargetApp { get; }
        protected IRepository<SceneCategoryInfo, string> CategoryRepository { get; }
        protected IRepository<RoleRelateCategoryInfo> RoleCategoryRepository { get; }
        protected IRepository<BehaviorInfo, string> BehaviorRepository { get; }
        protected IRepository<SceneInfo, string> SceneRepository { get; }
        protected IRepository<SceneFlowInfo, string> FlowRepository { get; }
        protected IRepository<EmergencyPlanInfo, string> PlanRepository { get; }
        protected IRepository<EnvironResourceInfo, string> EnvironRepository { get; }

        #region 下拉菜单

        /// <summary>
        /// The SelectList and SelectStr pairs below pass straight through to the named app service,
        /// so their contents and order come from there.
        /// </summary>
        public Task<List<SelectListItem>> GetCategorySelectList() => CategoryApp.GetSelectList();

        public Task<string> GetCategorySelectStr() => CategoryApp.GetSelectStr();

        public Task<List<SelectListItem>> GetBehaviorRoleSelectList() => RoleApp.GetSelectList();

        public Task<string> GetBehaviorRoleSelectStr() => RoleApp.GetSelectStr();

        /// <summary>
        /// 该类别下关联的角色
        /// </summary>
        public async Task<string> GetBehaviorRoleSelectStrByCategory(string no)
        {
            // RoleInfo is loaded with each link. The filter is an exact match on CategoryNo,
            // unlike the path-based filters below.
            var links = await RoleCategoryRepository.GetAllIncluding(a => a.RoleInfo)
                .Where(a => a.CategoryNo == no).ToListAsync();
            // Values are RoleNo, and Options HTML-encodes both the value and the text.
            return Options(links.Select(a => (a.RoleNo, a.RoleName)));
        }

        public Task<List<SelectListItem>> GetBehaviorSelectList() => BehaviorApp.GetSelectList();

        public Task<string> GetBehaviorSelectStr() => BehaviorApp.GetSelectStr();

        /// <summary>
        /// 该类别及其子类别下的行为
        /// </summary>
        public async Task<string> GetBehaviorSelectStrByCategory(string no)
        {
            // This is a substring match on the category path: a behavior is listed when no appears
            // anywhere inside its category's CategoryPath.
            var list = await BehaviorRepository.GetAll()
                .Where(a => a.SceneCategoryInfo.CategoryPath.Contains(no)).ToListAsync();
            return Options(list.Select(a => (a.Id, a.BehaviorName)));
        }

        public Task<List<SelectListItem>> GetSceneSelectList() => SceneApp.GetSelectList();

        public Task<string> GetSceneSelectStr() => SceneApp.GetSelectStr();

        public async Task<string> GetSceneSelectStrByCategory(string no)
        {
            // Uses the same path-substring filter as the behaviors, listing scene Ids with their
            // Name.
            var list = await SceneRepository.GetAll()
                .Where(a => a.SceneCategoryInfo.CategoryPath.Contains(no)).ToListAsync();
            return Options(list.Select(a => (a.Id, a.Name)));
        }

        public Task<List<SelectListItem>> GetSceneFlowSelectList() => FlowApp.GetSelectList();

        public Task<string> GetSceneFlowSelectStr() => FlowApp.GetSelectStr();

        public async Task<string> GetSceneFlowSelectStrByCategory(string no)
        {
            // Uses the same filter again for scene flows, with FlowName as the text.
            var list = await FlowRepository.GetAll()
                .Where(a => a.SceneCategoryInfo.CategoryPath.Contains(no)).ToListAsync();
            return Options(list.Select(a => (a.Id, a.FlowName)));
        }

        public Task<List<SelectListItem>> GetGuideSelectList() => GuideApp.GetSelectList();

        public Task<string> GetGuideSelectStr() => GuideApp.GetSelectStr();

        /// <summary>
        /// Built from the GuideType enum by EnumOptions, with no database access.
        /// </summary>
        public Task<string> GetGuideTypeSelectStr() => Task.FromResult(EnumOptions<GuideType>());

        public Task<List<SelectListItem>> GetKnowledgeSelectList() => KnowledgeApp.GetSelectList();

        public Task<string> GetKnowledgeSelectStr() => KnowledgeApp.GetSelectStr();

        /// <summary>
        /// 预案树：按路径排列，每深一层缩进一格
        /// </summary>
        public async Task<string> GetPlanTreeSelectStr()
        {
            // Ordinal ordering on Path puts a plan right after its path prefix, so "1" comes
            // before "1,2", which comes before "1,3". The sort runs in memory after all plans are
            // loaded.
            var plans = (await PlanRepository.GetAllListAsync()).OrderBy(a => a.Path, StringComparer.Ordinal);
            // Depth is the number of comma-separated parts minus one, each shown as one full-width
            // space. "1,2,3" gives two spaces before the name, while a null or single-part path
            // gives none.
            return Options(plans.Select(a =>
                (a.Id, new string('　', Math.Max(0, (a.Path ?? "").Split(',').Length - 1)) + a.Name)));
        }

        public Task<List<SelectListItem>> GetComponentSelectList() => ComponentApp.GetSelectList();

        public Task<string> GetComponentSelectStr() => ComponentApp.GetSelectStr();

        public Task<List<SelectListItem>> GetEngineSelectList() => EngineApp.GetSelectList();

        public Task<string> GetEngineSelectStr() => EngineApp.GetSelectStr();

        public Task<List<SelectListItem>> GetModelSelectList() => ModelApp.GetSelectList();

        public Task<string> GetModelSelectStr() => ModelApp.GetSelectStr();

        public Task<string> GetEngineModelTypeSelectStr() => Task.FromResult(EnumOptions<EngineModelType>());

        public Task<string> GetEvalModelSelectStr() => EvalModelApp.GetSelectStr();

        public Task<string> GetEvalTargetSelectStr() => EvalTargetApp.GetSelectStr();

        public Task<string> GetEvalTargetTypeSelectStr() => Task.FromResult(EnumOptions<EvalTargetType>());

        public async Task<List<SelectListItem>> GetEnvironmentSelectList()
        {
            // Built here rather than through an app service; the first item is the selected empty
            // choice.
            var list = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            list.AddRange((await EnvironRepository.GetAllListAsync())
                .Select(a => new SelectListItem { Value = a.Id, Text = a.ResourceName }));
            return list;
        }

        public async Task<string> GetEnvironmentSelectStr()
        {
            // Lists the same rows as the method above, rendered as option HTML behind the
            // placeholder.
            return Options((await EnvironRepository.GetAllListAsync()).Select(a => (a.Id, a.ResourceName)));
        }

        /// <summary>
        /// Resource types come from the ResourceType enum, not from the database.
        /// </summary>
        public Task<string> GetResourceTypeStr() => Task.FromResult(EnumOptions<ResourceType>());

        #endregion

        #region 查询

        public async Task<PagedResultDto<UserDto>> QueryUsers(IwbPagedRequestDto input)
        {
            var query = UserRepository.GetAll();
            // When Of returns null, the query stays unfiltered.
            var exp = PagedRequestFilter.Of<User>(input);
            query = exp == null ? query : query.Where(exp);
            // Counted before paging, so the total covers all matching users.
            var count = await query.CountAsync();
            // Newest Id comes first; SkipCount and MaxResultCount come straight from the request.
            var users = await query.OrderByDescending(a => a.Id).Skip(input.SkipCount).Take(input.MaxResultCount).ToListAsync();
            return new PagedResultDto<UserDto>(count, ObjectMapper.Map<List<UserDto>>(users));
        }

        /// <summary>
        /// These query endpoints reuse the other services' paged lists and lookups.
        /// </summary>
        public Task<PagedResultDto<SceneDto>> QueryScenes(IwbPagedRequestDto input) => SceneApp.GetAll(input);

        public Task<PagedResultDto<GuideDto>> QueryGuides(IwbPagedRequestDto input) => GuideApp.GetAll(input);

        /// <summary>
        /// Looks up a single scene flow by its number through the flow service.
        /// </summary>
        public Task<SceneFlowDto> QuerySceneFlowByNo(string no) => FlowApp.GetDtoByNo(no);

        public Task<PagedResultDto<SceneFlowDto>> QuerySceneFlows(IwbPagedRequestDto input) => FlowApp.GetAll(input);

        /// <summary>
        /// 场景类别的下一层节点；"#" 为根
        /// </summary>
        public async Task<List<JsTreeDto>> GetChildSceneCategory(EntityDto<string> input)
        {
            // An Id that IsEmpty accepts, or "#", asks for the root level, which is represented by
            // a null parentNo.
            var parentNo = input.Id.IsEmpty() || input.Id == "#" ? null : input.Id;
            // Root nodes are categories whose ParentNo is null or empty; otherwise the exact
            // children of parentNo are returned, highest Sort first.
            var children = await CategoryRepository.GetAll()
                .Where(a => parentNo == null ? a.ParentNo == null || a.ParentNo == "" : a.ParentNo == parentNo)
                .OrderByDescending(a => a.Sort).ToListAsync();
            var nodes = new List<JsTreeDto>();
            foreach (var child in children)
            {
                // Children tells the tree whether to offer expansion. It costs one count query per
                // child, counting categories whose ParentNo equals this child's Id.
                nodes.Add(new JsTreeDto
                {
                    Id = child.Id,
                    Text = child.CategoryName,
                    Children = await CategoryRepository.CountAsync(a => a.ParentNo == child.Id) > 0
                });
            }
            return nodes;
        }

        #endregion

        /// <summary>
        /// Each item becomes an option with an HTML-encoded value and text, placed after the
        /// placeholder, and an empty sequence yields the placeholder alone. For ("a&amp;b", "x"),
        /// the option value is a&amp;amp;b.
        /// </summary>
        private static string Options(IEnumerable<(string Value, string Text)> items)
        {
            return Placeholder + string.Concat(items.Select(a =>
                $"<option value=\"{WebUtility.HtmlEncode(a.Value)}\">{WebUtility.HtmlEncode(a.Text)}</option>"));
        }

        /// <summary>
        /// Lists every member of TEnum in the order Enum.GetValues returns them.
        /// </summary>
        private static string EnumOptions<TEnum>() where TEnum : struct, Enum
        {
            // The value is the member's integer, and the text is its Description attribute when
            // present, otherwise the member name. A member declared as X = 1 with Description("Y")
            // yields value 1 and text Y; without the attribute, the text is X.
            return Options(Enum.GetValues<TEnum>().Select(a => (Convert.ToInt32(a).ToString(),
                typeof(TEnum).GetField(a.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)
                    .Cast<DescriptionAttribute>().FirstOrDefault()?.Description ?? a.ToString())));
        }
    }
}
