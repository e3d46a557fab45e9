/*
 * Offers create, update, delete and query operations over emergency resource records with string
 * keys, and each of them except the two dropdown builders is guarded by its own permission. Both
 * dropdown builders load every stored record and put an empty-valued placeholder first. Create
 * gets the record id from AppGuidManager before passing the input to the base CreateEntity.
 * Lookups by DTO and by id both end in a single repository query on Id.
 */
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using IwbZero.Auditing;
using IwbZero.AppServiceBase;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Runtime.Caching;
using AutoMapper;
using WePlatform.WeLib.Knowledge.Resource.Dto;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace WePlatform.WeLib.Knowledge.Resource
{
    [AbpAuthorize]
    [AuditLog("应急物资库管理")]
    public class SupplyAppService : IwbAsyncCrudAppService<EmergencyResourceInfo, EmergencyResourceDto, string, IwbPagedRequestDto, EmergencyResourceCreateDto, EmergencyResourceUpdateDto>,
        ISupplyAppService
    {
        public SupplyAppService(
            ICacheManager cacheManager,
            IRepository<EmergencyResourceInfo, string> repository)
            : base(repository, "Id")
        {
            CacheManager = cacheManager;
        }
        /// <summary>
        /// Nothing in this class assigns it, so it stays false.
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            List<EmergencyResourceInfo> coms = await Repository.GetAllListAsync();
            // The placeholder is preselected with an empty value, so a form left untouched submits
            // an empty string rather than a record id.
            List<SelectListItem> objs = new List<SelectListItem>() {
                new SelectListItem() { Text="请选择...", Value="", Selected=true }
            };
            foreach (EmergencyResourceInfo com in coms)
            {
                objs.Add(new SelectListItem { Value = com.Id, Text = com.Name });
            }
            return objs;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
             List<EmergencyResourceInfo> coms = await Repository.GetAllListAsync();
            // This builds the same list as GetSelectList, but as raw option markup for direct
            // insertion into a select element.
            string opt = "<option value=\"\" selected>请选择...</option>";
            foreach (EmergencyResourceInfo com in coms)
            {
                // Both id and name are HTML-encoded before they are placed in the markup, so a
                // name such as A<B> "x" becomes A&lt;B&gt; &quot;x&quot; and cannot close the
                // attribute or inject tags.
                opt += $"<option value=\"{System.Net.WebUtility.HtmlEncode(com.Id)}\">{System.Net.WebUtility.HtmlEncode(com.Name)}</option>";
            }
            return opt;
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Create")]
        public override async Task Create(EmergencyResourceCreateDto input)
        {
            // 先生成记录ID
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.ResourceLibGuide);
            // The id must already be set when this runs, which is why the id request comes first.
            await CreateEntity(input, true);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Update")]
        public override async Task Update(EmergencyResourceUpdateDto input)
        {
            await UpdateEntity(input);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            await DeleteEntity(input, true);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<PagedResultDto<EmergencyResourceDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);

            query = ApplyFilter(query, input);
            // The count is taken after filtering but before sorting and paging. With 45 matching
            // rows and a page size of 10, totalCount is 45 while only 10 entities are returned.
            var totalCount = await AsyncQueryableExecuter.CountAsync(query);
            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            // Entities are mapped to the read shape one by one after the page is loaded.
            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            return new PagedResultDto<EmergencyResourceDto>(totalCount, entities.Select(MapToEntityDto).ToList());
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<EmergencyResourceDto> GetDto(EntityDto<string> input)
        {
            EmergencyResourceInfo com = await GetEntity(input);
            return MapToEntityDto(com);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<EmergencyResourceDto> GetDtoById(string id)
        {
            EmergencyResourceInfo com = await GetEntityById(id);
            return MapToEntityDto(com);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<EmergencyResourceDto> GetDtoByNo(string no)
        {
            EmergencyResourceInfo com = await GetEntityByNo(no);
            return MapToEntityDto(com);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<EmergencyResourceInfo> GetEntity(EntityDto<string> input)
        {
            // This delegates to GetEntityById, so lookups by DTO and by raw id share the same
            // query and the same permission.
            return await GetEntityById(input.Id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<EmergencyResourceInfo> GetEntityById(string id)
        {
            // FirstOrDefaultAsync yields null when no record has this id, and GetDto and
            // GetDtoById pass that result straight to MapToEntityDto.
            return await Repository.FirstOrDefaultAsync(x => x.Id == id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.SupplyMg.Query")]
        public override async Task<EmergencyResourceInfo> GetEntityByNo(string no)
        {
            // The check runs before the base lookup so that a missing key field name raises the
            // NoKeyFieldName error here instead of reaching the query.
            if (string.IsNullOrEmpty(KeyFiledName))
                ThrowError("NoKeyFieldName", true);
            return await base.GetEntityByNo(no);
        }

    }
}
