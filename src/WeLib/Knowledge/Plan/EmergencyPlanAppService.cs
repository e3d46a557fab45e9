/*
 * Serves emergency plans as a parent/child tree and manages versioned text content for each plan.
 * Plans carry a ParentNo link and a comma-joined Path of ancestor ids, which Create builds and
 * GetPlanContent searches to reach a plan's whole subtree. Content rows belong to a plan through
 * PlanNo and hold decimal version strings produced by GetVersion. UpdatePlanContent and SetUse
 * first clear the IsUse flag on the plan's current row and then mark another row, so one version
 * per plan is meant to stay in use.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using IwbZero.Auditing;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Knowledge.Plan.Dto;
using IwbZero.ToolCommon.StringModel;

namespace WePlatform.WeLib.Knowledge.Plan
{
    /// <summary>
    ///     应急预案服务
    /// </summary>
    [AbpAuthorize]
    [AuditLog("应急预案管理","")]
    public class EmergencyPlanAppService : IwbAsyncCrudAppService<EmergencyPlanInfo, EmergencyPlanDto, string, IwbPagedRequestDto, EmergencyPlanCreateDto, EmergencyPlanUpdateDto>, IEmergencyPlanAppService
    {
        public EmergencyPlanAppService(ICacheManager cacheManager, IRepository<EmergencyPlanInfo, string> repository, IRepository<EmergencyPlanContentInfo> pcRepository)
            : base(repository, "Id")
        {
            PcRepository = pcRepository;
            CacheManager = cacheManager;
        }

        protected override bool KeyIsAuto { get; set; }
        /// <summary>
        /// Content rows live in their own repository, separate from the plan repository the base
        /// class uses.
        /// </summary>
        protected IRepository<EmergencyPlanContentInfo> PcRepository { get; }

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            var plans = await Repository.GetAllListAsync();
            // The placeholder comes first, with an empty value and pre-selected, so nothing real
            // is chosen by default.
            var selects = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            selects.AddRange(plans.Select(a => new SelectListItem { Value = a.Id, Text = a.Name }));
            return selects;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var plans = await Repository.GetAllListAsync();
            var str = "<option value=\"\" selected>请选择...</option>";
            // Both the id and the name are HTML-encoded before they go into the option markup.
            str += string.Concat(plans.Select(a => $"<option value=\"{System.Net.WebUtility.HtmlEncode(a.Id)}\">{System.Net.WebUtility.HtmlEncode(a.Name)}</option>"));
            return str;
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public async Task<List<JsTreeDto>> GetChildPlan(EntityDto<string> input)
        {
            // The tree widget asks for the root as "#", and "0" or empty also mean root; all
            // become null so the query below matches top-level plans whose ParentNo is null.
            if (input.Id.IsEmpty() || input.Id == "#" || input.Id == "0")
            {
                input.Id = null;
            }
            var plans = new List<JsTreeDto>();
            var childs = await Repository.GetAllListAsync(a => a.ParentNo == input.Id);
            if (childs.Any())
            {
                foreach (var child in childs)
                {
                    // Children tells the tree whether to show an expand arrow, and each child
                    // needs one extra count query to decide it.
                    plans.Add(new JsTreeDto
                    {
                        Id = child.Id,
                        Text = child.Name,
                        Children = await Repository.CountAsync(a => a.ParentNo == child.Id) > 0
                    });
                }
            }
            return plans;
        }
        #region 预案主体信息

        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Create")]
        public override async Task Create(EmergencyPlanCreateDto input)
        {
            // A parent must exist, and its Path is reused below.
            var parent = await GetEntityById(input.ParentNo);
            if (parent == null)
            {
                CheckErrors("未查询到父预案！");
                return;
            }
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.预案信息表);
            // The new id is appended to the parent's path, for example parent Path "A,B" and new
            // id "C" give "A,B,C", which GetPlanContent later searches.
            input.Path = parent.Path + "," + input.Id;
            await CreateEntity(input);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Update")]
        public override async Task Update(EmergencyPlanUpdateDto input)
        {
            await UpdateEntity(input);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            // A plan that still has children is refused, so no child plan is left pointing at a
            // missing ParentNo.
            if (await Repository.CountAsync(a => a.ParentNo == input.Id) > 0)
            {
                CheckErrors("还有子预案，不能删除！");
            }
            await DeleteEntity(input);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<PagedResultDto<EmergencyPlanDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            query = ApplyFilter(query, input);
            // 获取总数
            var count = await AsyncQueryableExecuter.CountAsync(query);
            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            // 执行请求
            var entitys = await AsyncQueryableExecuter.ToListAsync(query);
            return new PagedResultDto<EmergencyPlanDto>(count, entitys.Select(MapToEntityDto).ToList());
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<EmergencyPlanDto> GetDto(EntityDto<string> input)
        {
            var entity = await GetEntity(input);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<EmergencyPlanDto> GetDtoById(string id)
        {
            var entity = await GetEntityById(id);
            return MapToEntityDto(entity);
        }
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<EmergencyPlanDto> GetDtoByNo(string no)
        {
            var entity = await GetEntityByNo(no);
            return MapToEntityDto(entity);
        }
        /// <summary>
        ///     获取预案信息
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<EmergencyPlanInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<EmergencyPlanInfo> GetEntityById(string id)
        {
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanMg.Query")]
        public override async Task<EmergencyPlanInfo> GetEntityByNo(string no)
        {
            // Lookup by number needs the key field name set in the base constructor; without it
            // the error is raised before the base query runs.
            if (string.IsNullOrEmpty(KeyFiledName))
            {
                ThrowError("NoKeyFieldName");
            }
            return await base.GetEntityByNo(no);
        }

        #endregion

        #region 预案内容

        /// <summary>
        ///     获取预案内容
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanContentMg.Query")]
        public async Task<List<PlanContentDto>> GetPlanContent(QueryContentDto input)
        {
            // Path holds the ancestor ids, so filtering on it returns the plan's own content and
            // every descendant's. The match is a plain substring test, and an empty PlanNo skips
            // the filter.
            var contents = PcRepository.GetAllIncluding(a => a.PlanInfoInfo).Where(a=>string.IsNullOrEmpty(input.PlanNo) || a.PlanInfoInfo.Path.Contains(input.PlanNo));
            var result = contents.Select(a => new PlanContentDto
            {
                Id = a.Id,
                PlanNo = a.PlanNo,
                PlanName = a.PlanInfoInfo.Name,
                KeyWord = a.KeyWord,
                Version = a.Version,
                IsUse = a.IsUse,
                PlanContent = a.PlanContent
            });
            // When IsGlobal is set, keyword filtering is skipped entirely.
            if (!input.IsGlobal && (input.KeyWords != null && input.KeyWords.Any()))
                foreach (var st in input.KeyWords)
                {
                    var keyword = st.Trim();
                    // Commas are added around both sides so that a keyword only matches when it
                    // starts and ends at a list boundary. For example "fire" matches "flood,fire" but
                    // not "fires" or "wildfire". Each keyword adds another Where, so all the keywords
                    // must be present.
                    result = result.Where(a => ("," + a.KeyWord + ",").Contains("," + keyword + ","));
                }
            // The in-use version sorts first, then rows are grouped by plan, newest Id first. Skip
            // defaults to 0 and Take to 10 when they are not supplied.
            result = result.OrderByDescending(a => a.IsUse).ThenBy(a => a.PlanNo).ThenByDescending(a => a.Id).Skip(input.Skip??0 ).Take(input.Take??10 );
            return await result.ToListAsync();
        }

        /// <summary>
        ///     添加（或更新）预案内容
        /// </summary>
        [AuditLog("添加（更新）预案内容")]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanContentMg.Create")]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanContentMg.Update")]
        public async Task UpdatePlanContent(PlanContentDto input)
        {
            // Only one row, the first in-use row for this plan, is demoted before the new row goes
            // in.
            var planUse = await PcRepository.FirstOrDefaultAsync(a => a.IsUse && a.PlanNo == input.PlanNo);
            if (planUse != null)
            {
                planUse.IsUse = false;
                await PcRepository.UpdateAsync(planUse);
            }
            // Every call inserts a new row, even when the caller thinks it is updating, so old
            // versions are kept as history.
            var planContent = new EmergencyPlanContentInfo
            {
                PlanNo = input.PlanNo,
                KeyWord = input.KeyWord?.Replace("，",","),
                PlanContent = input.PlanContent,
                Version = await GetVersion(input.PlanNo,input.BigVersion),
                IsUse = true
            };
            await PcRepository.InsertAndGetIdAsync(planContent);
        }

        /// <summary>
        ///     删除预案内容
        /// </summary>
        /// <param name="input">预案内容Id</param>
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanContentMg.Delete")]
        [AuditLog("删除内容")]
        public async Task DeletePlanContent(EntityDto input)
        {
            var plan = await PcRepository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (plan == null)
            {
                CheckErrors("未查询到预案内容信息！");
                return;
            }
            // The version in use cannot be deleted. Another version has to be set in use through
            // SetUse first.
            if (plan.IsUse)
            {
                CheckErrors("当前版本正在使用不能删除！");
            }
            await PcRepository.DeleteAsync(input.Id);
        }

        /// <summary>
        ///     设为当前使用
        /// </summary>
        [AbpAuthorize("Pages.ResourceMg.GuideMg.PlanContentMg.Delete")]
        [AuditLog("设为当前使用")]
        public async Task SetUse(EntityDto input)
        {
            var entity = await PcRepository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (entity == null)
            {
                CheckErrors("未查询到预案内容信息!");
                return;
            }
            // If the requested row is already the one in use, planUse is the same entity. It is
            // set false here and back to true below, so it stays in use.
            var planUse = await PcRepository.FirstOrDefaultAsync(a => a.IsUse && a.PlanNo == entity.PlanNo);
            if (planUse != null)
            {
                planUse.IsUse = false;
                await PcRepository.UpdateAsync(planUse);
            }
            entity.IsUse = true;
            await PcRepository.UpdateAsync(entity);
        }

        /// <summary>
        /// Builds the next version string for a plan. The base is the row with the highest Id, not
        /// the highest version, and it falls back to 1.00 when the plan has no rows.
        /// </summary>
        private async Task<string> GetVersion(string no,bool? big)
        {
            var d = await PcRepository.GetAll().Where(a => a.PlanNo == no).OrderByDescending(a => a.Id).FirstOrDefaultAsync();
            // The stored Version must parse as a decimal, for example "1.05".
            var v = d != null ? Convert.ToDecimal(d.Version) : 1.00M;
            if (big == true)
            {
                // A big version drops the fraction and adds one: 1.05 becomes 2.00, and with no
                // rows 1.00 becomes 2.00.
                v = Math.Floor(v) + 1M;
            }
            else
            {
                // A minor version adds one hundredth: 1.05 becomes 1.06, and the first version of
                // a plan with no rows is 1.01.
                v += 0.01M;
            }
            // The "0.00" format keeps two decimals, so whole numbers come out as "2.00".
            return v.ToString("0.00");
        }
        #endregion 
    }
}
