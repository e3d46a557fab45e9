/*
 * Administers SysSetting rows through the generic CRUD base, with each operation guarded by a
 * Pages.SystemMg.SettingMg permission. Create rejects a second application-level row with the same
 * name for the tenant, while update and delete change rows without touching any cache. Login and
 * home images are uploaded and their stored paths written as application settings through
 * SettingManager. Two refresh actions clear a named cache or the localization script cache.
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
using IwbZero.Authorization.Base.SystemInfo;
using Microsoft.AspNetCore.Mvc.Rendering;
using WePlatform.BaseSystem.Settings.Dto;

namespace WePlatform.BaseSystem.Settings
{
    /// <summary>
    /// The SysSetting rows that SettingManager reads through the setting store. Edits here go straight to the
    /// table, so SettingManager sees them once its cache is dropped with CacheRefresh: AbpTenantSettingsCache
    /// (with multi-tenancy off, the application's values too), AbpApplicationSettingsCache, AbpUserSettingsCache.
    /// </summary>
    [AbpAuthorize]
    [AuditLog("系统设置管理")]
    public class SettingsAppService : IwbAsyncCrudAppService<SysSetting, SettingDto, long, IwbPagedRequestDto, SettingCreateDto, SettingUpdateDto>,
        ISettingsAppService
    {
        /// <summary>
        /// The base gets the repository and "Name"; CacheManager is kept for the refresh actions.
        /// </summary>
        public SettingsAppService(ICacheManager cacheManager, IRepository<SysSetting, long> repository) : base(repository, "Name")
        {
            CacheManager = cacheManager;
        }

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            var items = await Repository.GetAllListAsync();
            var vitems = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            foreach (var item in items)
            {
                // The text is the setting Name, not its DisplayName.
                vitems.Add(new SelectListItem { Value = item.Id.ToString(), Text = item.Name });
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
                // Id is a long and goes in unencoded; only Name is HTML-encoded.
                vitems += "<option value=\"" + item.Id + "\">" + WebUtility.HtmlEncode(item.Name) + "</option>";
            }
            return vitems;
        }

        /// <summary>
        /// Adds an application value: no user, the session's tenant (with multi-tenancy off, the default tenant, whose
        /// values SettingManager reads as the application's). The setting store reads one row per name.
        /// </summary>
        [AbpAuthorize("Pages.SystemMg.SettingMg.Create")]
        public override async Task Create(SettingCreateDto input)
        {
            var tenantId = AbpSession.TenantId;
            // Only rows with no UserId count, so a user-level value with the same name does not
            // block creation.
            if (await Repository.FirstOrDefaultAsync(a => a.Name == input.Name && a.TenantId == tenantId && a.UserId == null) != null)
                CheckErrors($"设置【{input.Name}】已存在！");
            var entity = ObjectMapper.Map<SysSetting>(input);
            // Set after mapping so the session's tenant replaces anything the mapper produced.
            entity.TenantId = tenantId;
            await Repository.InsertAsync(entity);
        }

        [AbpAuthorize("Pages.SystemMg.SettingMg.Update")]
        public override async Task Update(SettingUpdateDto input)
        {
            // No duplicate-name check runs on update, unlike Create.
            await UpdateEntity(input);
        }

        [AbpAuthorize("Pages.SystemMg.SettingMg.Delete")]
        public override async Task Delete(EntityDto<long> input)
        {
            await DeleteEntity(input, true);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override async Task<PagedResultDto<SettingDto>> GetAll(IwbPagedRequestDto input)
        {
            // The total is counted after filtering but before sorting and paging, so it covers
            // every matching row, not just the page.
            var query = CreateFilteredQuery(input);
            query = ApplyFilter(query, input);
            var totalCount = await AsyncQueryableExecuter.CountAsync(query);
            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            var entities = await AsyncQueryableExecuter.ToListAsync(query);
            return new PagedResultDto<SettingDto>(totalCount, entities.Select(MapToEntityDto).ToList());
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override async Task<SettingDto> GetDto(EntityDto<long> input)
        {
            var entity = await GetEntity(input);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override async Task<SettingDto> GetDtoById(long id)
        {
            var entity = await GetEntityById(id);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override async Task<SettingDto> GetDtoByNo(string no)
        {
            var entity = await GetEntityByNo(no);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override Task<SysSetting> GetEntity(EntityDto<long> input) => base.GetEntity(input);

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override Task<SysSetting> GetEntityById(long id) => base.GetEntityById(id);

        [DisableAuditing]
        [AbpAuthorize("Pages.SystemMg.SettingMg.Query")]
        public override Task<SysSetting> GetEntityByNo(string no) => base.GetEntityByNo(no);

        [AbpAuthorize("Pages.SystemMg.SettingMg.Update")]
        public async Task LoginImage(ImageDto input)
        {
            // The setting names passed here, LoginImage and HomeImage, are where the uploaded
            // paths are kept.
            await ChangeImage("LoginImage", input);
        }

        [AbpAuthorize("Pages.SystemMg.SettingMg.Update")]
        public async Task HomeImage(ImageDto input)
        {
            await ChangeImage("HomeImage", input);
        }

        /// <summary>Stores the image under Upload/Images/{yyyyMM} and keeps its relative path as the application setting.</summary>
        private async Task ChangeImage(string settingName, ImageDto input)
        {
            // Uses one folder per year and month of upload time, that is Upload/Images/ followed
            // by six digits.
            var filePath = string.Format("Upload/Images/{0:yyyyMM}", DateTime.Now);
            // GetFileName strips any directory part from the client's name, and a null name
            // becomes an empty suffix. The ddHHmmssff prefix runs from day down to hundredths of a
            // second, so "x/logo.png" is stored as that prefix, a hyphen and logo.png.
            var fileName = $"{DateTime.Now:ddHHmmssff}-{System.IO.Path.GetFileName(input.ImageName ?? "")}";
            var path = await AttachFileManager.FileUpload(input.ImageInfo, filePath, fileName, input.ImageExt);
            // This goes through SettingManager, unlike the CRUD methods, which write the table
            // directly.
            await SettingManager.ChangeSettingForApplicationAsync(settingName, path);
        }

        [AbpAuthorize("Pages.SystemMg.SettingMg.Refresh")]
        public async Task CacheRefresh(string id)
        {
            // id is the cache name, such as the setting caches listed on the class, and the whole
            // cache is cleared.
            await CacheManager.GetCache(id).ClearAsync();
        }

        /// <summary>Drops ABP's cache of the localization scripts served to the pages.</summary>
        [AbpAuthorize("Pages.SystemMg.SettingMg.Refresh")]
        public void LangRefresh()
        {
            // Uses a synchronous Clear, unlike the async clear in CacheRefresh.
            CacheManager.GetCache(AbpCacheNames.LocalizationScripts).Clear();
        }
    }
}
