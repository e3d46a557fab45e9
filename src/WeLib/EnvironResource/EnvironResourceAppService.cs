/*
 * Application service for environment resources, built on the generic CRUD base. Create takes a
 * new record Id from AppGuidManager, optionally stores an uploaded file and records its path, then
 * inserts with the key check skipped. Update uploads a replacement file the same way before
 * mapping. Reads and deletes delegate to the base with per-method permission checks, and the
 * select-list methods render every resource as an option after a placeholder.
 */
using System;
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
using WePlatform.WeLib.EnvironResource.Dto;

namespace WePlatform.WeLib.EnvironResource
{
    [AbpAuthorize]
    [AuditLog("环境资源库管理")]
    public class EnvironResourceAppService : IwbAsyncCrudAppService<EnvironResourceInfo, EnvironResourceDto, string, IwbPagedRequestDto, EnvironResourceCreateDto, EnvironResourceUpdateDto>,
        IEnvironResourceAppService
    {
        /// <summary>
        /// Passing "Id" as the key field makes GetEntityByNo look records up by their primary key.
        /// </summary>
        public EnvironResourceAppService(ICacheManager cacheManager, IRepository<EnvironResourceInfo, string> repository) : base(repository, "Id")
        {
            CacheManager = cacheManager;
        }

        /// <summary>
        /// Redeclared without an initializer, so it is false: CreateEntity keeps the Id set in
        /// Create instead of resetting it.
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            var items = await Repository.GetAllListAsync();
            // The placeholder has an empty value and is preselected, so an untouched form posts an
            // empty value.
            var vitems = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            foreach (var item in items)
            {
                vitems.Add(new SelectListItem { Value = item.Id, Text = item.ResourceName });
            }
            return vitems;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var items = await Repository.GetAllListAsync();
            var vitems = "<option value=\"\" selected>请选择...</option>";
            foreach (var item in items)
            {
                // Id and name are HTML-encoded, so quotes or angle brackets in them cannot break
                // out of the option markup.
                vitems += "<option value=\"" + WebUtility.HtmlEncode(item.Id) + "\">" + WebUtility.HtmlEncode(item.ResourceName) + "</option>";
            }
            return vitems;
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Create")]
        public override async Task Create(EnvironResourceCreateDto input)
        {
            // The key comes from AppGuidManager, so CreateEntity is told the key is already
            // checked and skips its existence lookup.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.EnvironResource);
            // A file is stored only when content is given; otherwise the input keeps whatever
            // ResourcePath it carries.
            if (!input.FileInfo.IsEmpty())
                input.ResourcePath = await UploadFile(input.FileInfo, input.FileName, input.FileExt);
            await CreateEntity(input, true);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Update")]
        public override async Task Update(EnvironResourceUpdateDto input)
        {
            if (!input.FileInfo.IsEmpty())
                input.ResourcePath = await UploadFile(input.FileInfo, input.FileName, input.FileExt);
            await UpdateEntity(input);
        }

        /// <summary>Stores the file under Upload/EnvironResource/{yyyyMM} and returns its relative path.</summary>
        private async Task<string> UploadFile(string fileInfo, string fileName, string fileExt)
        {
            // Files go into a per-month folder (yyyyMM) and get a ddHHmmssff prefix, hundredths of
            // a second included, so uploads with the same name rarely collide. GetFileName drops
            // any directory part of the client name, e.g. "a/b.png" becomes "b.png".
            var filePath = string.Format("Upload/EnvironResource/{0:yyyyMM}", DateTime.Now);
            var name = $"{DateTime.Now:ddHHmmssff}-{System.IO.Path.GetFileName(fileName ?? "")}";
            return await AttachFileManager.FileUpload(fileInfo, filePath, name, fileExt);
        }

        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            // mustExist makes a missing Id get reported instead of ignored.
            await DeleteEntity(input, true);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<PagedResultDto<EnvironResourceDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            query = ApplyFilter(query, input);
            // Counted before sorting and paging, so the total covers every matching resource.
            var totalCount = await AsyncQueryableExecuter.CountAsync(query);
            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            var entities = await AsyncQueryableExecuter.ToListAsync(query);
            return new PagedResultDto<EnvironResourceDto>(totalCount, entities.Select(MapToEntityDto).ToList());
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<EnvironResourceDto> GetDto(EntityDto<string> input)
        {
            var entity = await GetEntity(input);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<EnvironResourceDto> GetDtoById(string id)
        {
            var entity = await GetEntityById(id);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<EnvironResourceDto> GetDtoByNo(string no)
        {
            var entity = await GetEntityByNo(no);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<EnvironResourceInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<EnvironResourceInfo> GetEntityById(string id)
        {
            return await Repository.FirstOrDefaultAsync(x => x.Id == id);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.GuideMg.EnvironResourceMg.Query")]
        public override async Task<EnvironResourceInfo> GetEntityByNo(string no)
        {
            // The base builds its lookup from KeyFiledName, so an empty name is reported here
            // first.
            if (string.IsNullOrEmpty(KeyFiledName))
                ThrowError("NoKeyFieldName", true);
            return await base.GetEntityByNo(no);
        }
    }
}
