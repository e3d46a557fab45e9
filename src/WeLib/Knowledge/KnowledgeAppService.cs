/*
 * CRUD service for knowledge records that also keeps a link table tying each record's Id (stored
 * as KnowledgeNo) to plan numbers (PlanNo). Create takes a new Id from AppGuidManager before
 * inserting the links and the entity. Update compares the submitted plan numbers with the stored
 * links, inserting new ones and deleting those no longer submitted. Delete removes the entity and
 * then all of its links. Every read goes through MapToEntityDto, which fills Plans with its own
 * query for each entity.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

using Abp.Auditing;
using Abp.Domain.Repositories;
using Abp.Authorization;
using Abp.Application.Services.Dto;
using Abp.Runtime.Caching;

using IwbZero.Runtime.Session;
using IwbZero.AppServiceBase;
using IwbZero.Extension;
using IwbZero.Auditing;
using IwbZero.ToolCommon.StringModel;

using WePlatform.WeLib.Knowledge.Dto;

namespace WePlatform.WeLib.Knowledge
{
    /// <summary>
    /// The class-level AbpAuthorize has no permission name, so it only requires a signed-in user;
    /// the overrides below add their own Create, Update, Delete or Query permissions.
    /// </summary>
    [AuditLog("知识信息引导库管理")]
    [AbpAuthorize]
    public class KnowledgeAppService : IwbAsyncCrudAppService<KnowledgeInfo, KnowledgeDto, string, IwbPagedRequestDto, KnowledgeCreateDto, KnowledgeUpdateDto>, IKnowledgeAppService
    {
        /// <summary>
        /// 是否自动生成记录编号
        /// </summary>
        protected override bool KeyIsAuto { get; set; }
        /// <summary>
        /// Link rows between knowledge records and plans; reads and updates here filter them by
        /// KnowledgeNo.
        /// </summary>
        protected IRepository<KnowledgeRelatePlanInfo> KrpRepository { get; }

        /// <summary>
        /// The base class receives "Id" as its key field name.
        /// </summary>
        public KnowledgeAppService(
            ICacheManager cacheManager,
            IRepository<KnowledgeInfo, string> repository,
            IRepository<KnowledgeRelatePlanInfo> krpRepository)
            : base(repository, "Id")
        {
            KrpRepository = krpRepository;
            CacheManager = cacheManager;
        }

        #region Overrides
        [DisableAuditing]
        public override async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetSelectList()
        {
            // Loads every record with no filter or paging. The leading placeholder has an empty
            // value and is preselected, so a form posts an empty string when nothing is chosen.
            var data = await Repository.GetAllListAsync();
            var list = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> { new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem() { Text = "请选择...", Value = "", Selected = true } };
            foreach (var item in data)
            {
                list.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem { Value = item.Id, Text = item.Name });
            }
            return list;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var data = await Repository.GetAllListAsync();
            var sb = "<option value=\"\" selected>请选择...</option>";
            foreach (var item in data)
            {
                // Id and Name are HTML-encoded so that characters such as < or " cannot break the
                // markup; for example, a name A&B is written as A&amp;B.
                sb += $"<option value=\"{System.Net.WebUtility.HtmlEncode(item.Id)}\">{System.Net.WebUtility.HtmlEncode(item.Name)}</option>";
            }
            return sb;
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Create")]
        public override async Task Create(KnowledgeCreateDto input)
        {
            // The Id must be assigned first, because each link row below stores it as KnowledgeNo.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.KnowledgeInfo);
            if (input.Plans != null && input.Plans.Any())
            {
                foreach (var item in input.Plans)
                {
                    // Blank plan numbers are skipped rather than stored as links.
                    if (!item.IsEmpty())
                    {
                        await KrpRepository.InsertAsync(new KnowledgeRelatePlanInfo
                        {
                            KnowledgeNo = input.Id,
                            PlanNo = item
                        });
                    }
                }
            }
            await CreateEntity(input);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Update")]
        public override async Task Update(KnowledgeUpdateDto input)
        {
            var dto = await UpdateEntity(input);
            // Plan numbers already linked to this record; matched ones are removed below, so
            // whatever remains is stale.
            var relateNos = await KrpRepository.GetAll().Where(a => a.KnowledgeNo == dto.Id).Select(a => a.PlanNo).ToListAsync();
            if (input.Plans != null && input.Plans.Any())
            {
                foreach (var item in input.Plans)
                {
                    if (!item.IsEmpty())
                    {
                        if (!relateNos.Contains(item))
                        {
                            await KrpRepository.InsertAsync(new KnowledgeRelatePlanInfo
                            {
                                KnowledgeNo = input.Id,
                                PlanNo = item
                            });
                        }
                        else
                        {
                            // Example: stored [P1, P2] and submitted [P2, P3] inserts P3, drops P2
                            // from this list, and leaves [P1] to be deleted.
                            relateNos.Remove(item);
                        }
                    }

                }
            }
            // When Plans is null or empty, nothing is removed from the list, so every existing
            // link is deleted.
            if (relateNos.Any())
            {
                await KrpRepository.DeleteAsync(a => a.KnowledgeNo == dto.Id && relateNos.Contains(a.PlanNo));
            }
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            await DeleteEntity(input);
            // Deletes every link for this Id.
            await KrpRepository.DeleteAsync(a => a.KnowledgeNo == input.Id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<PagedResultDto<KnowledgeDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);

            query = ApplyFilter(query, input);

            // The count is taken after filtering but before sorting and paging, so the total
            // reflects all matches and not just this page.
            var count = await AsyncQueryableExecuter.CountAsync(query);

            query = ApplySorting(query, input);
            // Paging runs after sorting so that pages follow a stable order.
            query = ApplyPaging(query, input);

            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            // Each entity is mapped through MapToEntityDto, so a page of N records runs N extra
            // link queries.
            return new PagedResultDto<KnowledgeDto>(
                count,
                entities.Select(MapToEntityDto).ToList()
            );
        }

        protected override KnowledgeDto MapToEntityDto(KnowledgeInfo entity)
        {
            var dto = base.MapToEntityDto(entity);
            if (dto == null)
                return null;
            // A synchronous query that collects the linked plan numbers for this record.
            List<string> plans = KrpRepository.GetAll().Where(a => a.KnowledgeNo == dto.Id).Select(a => a.PlanNo).ToList();
            dto.Plans = plans;
            return dto;
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<KnowledgeDto> GetDto(EntityDto<string> input)
        {
            // GetEntity resolves by Id only.
            var entity = await GetEntity(input);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<KnowledgeDto> GetDtoById(string id)
        {
            var entity = await GetEntityById(id);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<KnowledgeDto> GetDtoByNo(string no)
        {
            var entity = await GetEntityByNo(no);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<KnowledgeInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<KnowledgeInfo> GetEntityById(string id)
        {
            // FirstOrDefaultAsync yields null when no record matches; MapToEntityDto then returns
            // null as long as the base mapping gives null for it.
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.KnowledgeMg.Query")]
        public override async Task<KnowledgeInfo> GetEntityByNo(string no)
        {
            // ThrowError is called when no key field name is set, before the base lookup by number
            // runs.
            if (KeyFiledName.IsEmpty()) { ThrowError("NoKeyFieldName"); }
            return await base.GetEntityByNo(no);
        }

        #endregion
    }
}
