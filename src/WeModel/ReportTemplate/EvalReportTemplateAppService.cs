/*
 * Manages evaluation report templates in a string-keyed repository, wrapping the IwbZero CRUD base
 * with a permission per operation. Create takes a new record id from AppGuidManager before handing
 * the DTO to the base, while Update and Delete pass straight through. GetEntity, GetDto and
 * GetDtoById all reach GetEntityById, and GetAll filters, counts, sorts and pages a query. Two
 * helpers list every template for a dropdown, one as SelectListItem objects and one as an HTML
 * option string, each headed by an empty-valued prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;

using Abp.Application.Services.Dto;
using Abp.Authorization;
using Abp.Domain.Repositories;
using Abp.Extensions;
using Abp.Auditing;
using Abp.Runtime.Caching;

using IwbZero.Auditing;
using IwbZero.AppServiceBase;

using WePlatform.WeModel.ReportTemplate.Dto;

namespace WePlatform.WeModel.ReportTemplate
{
    /// <summary>
    /// Every method needs a logged-in user, and the methods below add specific permissions;
    /// DisableAuditing keeps the reads out of the audit log.
    /// </summary>
    [AbpAuthorize]
    [AuditLog("评估报告模板", "")]
    public class EvalReportTemplateAppService : IwbAsyncCrudAppService<EvalReportTemplateInfo, EvalReportTemplateDto, string, IwbPagedRequestDto, EvalReportTemplateCreateDto, EvalReportTemplateUpdateDto>, IEvalReportTemplateAppService
    {
        /// <summary>
        /// Passes the repository and the string "Id" to the base constructor, and keeps the cache
        /// manager on the inherited CacheManager property.
        /// </summary>
        public EvalReportTemplateAppService(ICacheManager cacheManager, IRepository<EvalReportTemplateInfo, string> repository) : base(repository, "Id")
        {
            CacheManager = cacheManager;
        }

        /// <summary>
        /// Has no initializer, so it reads false unless something assigns it.
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        /// <summary>
        /// The prompt entry with an empty value, preselected, then each template.
        /// </summary>
        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            // Loads every template with no filter or paging, so the list grows with the table.
            List<EvalReportTemplateInfo> listData = await Repository.GetAllListAsync();
            List<SelectListItem> SelectListItems = new List<SelectListItem>() { new SelectListItem() { Text = "请选择...", Value = "", Selected = true } };
            // For two templates A and B the result has three items: the prompt, then A and B, each
            // with its Id as value and its Name as text.
            SelectListItems.AddRange(listData.Select(a => new SelectListItem { Value = a.Id, Text = a.Name }));

            return SelectListItems;
        }

        /// <summary>
        /// The preselected prompt option, then each template.
        /// </summary>
        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            List<EvalReportTemplateInfo> listData = await Repository.GetAllListAsync();

            string options = "<option value=\"\" selected>请选择...</option>";
            // Id and Name are HTML-encoded so quotes or angle brackets cannot break the markup; a
            // name A&B is written as A&amp;B.
            options += string.Concat(listData.Select(a => $"<option value=\"{System.Net.WebUtility.HtmlEncode(a.Id)}\">{System.Net.WebUtility.HtmlEncode(a.Name)}</option>"));

            return options;
        }

        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Create")]
        public override async Task Create(EvalReportTemplateCreateDto input)
        {
            // Replaces any Id the caller sent with the next record id for this data type before
            // the base saves the entity.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.EvalReportTemplate);

            await base.CreateEntity(input, true);
        }

        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Update")]
        public override async Task Update(EvalReportTemplateUpdateDto input)
        {
            await base.UpdateEntity(input, null);
        }

        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            await base.DeleteEntity(input, true);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<PagedResultDto<EvalReportTemplateDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            query = ApplyFilter(query, input);

            // Counting happens after filtering but before sorting and paging, so totalCount is the
            // full match count: 45 matches with a page size of 10 give totalCount 45 and 10 DTOs.
            var totalCount = await AsyncQueryableExecuter.CountAsync(query);

            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);

            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            return new PagedResultDto<EvalReportTemplateDto>(
                totalCount,
                entities.Select(MapToEntityDto).ToList()
            );
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<EvalReportTemplateDto> GetDto(EntityDto<string> input)
        {
            // Goes through GetEntity, which calls GetEntityById.
            EvalReportTemplateInfo entity = await GetEntity(input);

            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<EvalReportTemplateDto> GetDtoById(string id)
        {
            EvalReportTemplateInfo entity = await GetEntityById(id);

            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<EvalReportTemplateDto> GetDtoByNo(string no)
        {
            EvalReportTemplateInfo entity = await GetEntityByNo(no);

            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<EvalReportTemplateInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<EvalReportTemplateInfo> GetEntityById(string id)
        {
            // FirstOrDefaultAsync yields null when no template has this id.
            return await Repository.FirstOrDefaultAsync((EvalReportTemplateInfo c) => c.Id == id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.EvalReportTemplateMg.Query")]
        public override async Task<EvalReportTemplateInfo> GetEntityByNo(string no)
        {
            // Reports NoKeyFieldName through ThrowError when no key field name is set, before the
            // base lookup by number runs.
            if (string.IsNullOrEmpty(this.KeyFiledName))
                ThrowError("NoKeyFieldName", true);

            return await base.GetEntityByNo(no);
        }
    }
}
