/*
 * Serves create, read, update and delete for transaction components over a string-keyed
 * EngineComponentInfo repository, built on the shared CRUD base. Create assigns a generated record
 * id, while Update and Delete hand straight to the base. GetDto and GetDtoById load through
 * GetEntityById and GetDtoByNo through GetEntityByNo, then each maps the entity. The select
 * helpers load every record to fill dropdowns. Only the class-level AbpAuthorize applies, so any
 * signed-in user can call these methods, and the read methods are kept out of the audit log.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Abp.Dependency;
using Abp.Authorization;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using Abp.Linq.Extensions;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using Abp.Collections.Extensions;
using System.Linq.Expressions;
using System.Threading.Tasks;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Component.Dto;

namespace WePlatform.WeModel.Component
{
    /// <summary>
    /// 推演引擎事务组件
    /// </summary>
    [AbpAuthorize()]
    [IwbZero.Auditing.AuditLog("推演引擎事务组件", "")]
    public class EngineComponentAppService : IwbAsyncCrudAppService
<EngineComponentInfo, EngineComponentDto,string,
IwbPagedRequestDto, EngineComponentCreateDto, EngineComponentUpdateDto>,
 IEngineComponentAppService
    {
        /// <summary>
        /// Passes "Id" to the base constructor as its key argument and stores the injected cache
        /// manager in CacheManager.
        /// </summary>
        public EngineComponentAppService(
            ICacheManager cacheManager, 
            IRepository<EngineComponentInfo,string> repository)
            : base(repository,"Id")
        { 
            CacheManager = cacheManager;
        }

        /// <summary>
        /// As a plain auto-property this starts false unless something sets it.
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>>
 GetSelectList()
        {
            // Loads every component at once, so the list holds one entry per record plus the
            // leading placeholder.
            var infos = await Repository.GetAllListAsync();
            var list =new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>
            {
                new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    // The placeholder has an empty value and is preselected, so a form left at it
                    // submits an empty id.
                    Text="请选择事务组件...",
                    Value="",
                    Selected=true
                }
            };
            foreach(var info in infos)
            {
                list.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    Value=info.Id,
                    Text=info.Name,
                });
            }
            return list;
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<string> GetSelectStr()
        {
            var infos = await Repository.GetAllListAsync();
            // Builds the same content as GetSelectList as markup. Id and Name are HTML-encoded so
            // quotes or angle brackets cannot break the option tags.
            var s = "<option value=\"\" selected>请选择事务组件...</option>";
            foreach(var info in infos)
            {
                s+="<option value=\""+System.Net.WebUtility.HtmlEncode(info.Id)+"\">"+System.Net.WebUtility.HtmlEncode(info.Name)+"</option>";
            }
            return s;
        }

        public override async Task Create(EngineComponentCreateDto input)
        {
            // Any Id sent by the caller is overwritten with a generated one for this data type.
            input.Id = AppGuidManager.GetNextRecordId(DataLibType.EngineComponentMg);

            var entity = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            // If the generated id already exists, one more id is drawn asynchronously. Whether a
            // clash happened is passed to CreateEntity as its second argument.
            if (entity != null)
            {
                input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.EngineComponentMg);
            }
            await this.CreateEntity(input, entity != null);
        }

        public override async Task Update(EngineComponentUpdateDto input)
        {
            await this.UpdateEntity(input);
        }

        public override async Task Delete(EntityDto<string> input)
        {
            await base.Delete(input);
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<PagedResultDto<EngineComponentDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            query = ApplyFilter(query, input);
            // The total is counted after filtering but before sorting and paging, so it covers all
            // matches. For example, 45 matches with a page of 10 give a count of 45 and 10 items.
            var count = await AsyncQueryableExecuter.CountAsync(query);

            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            return new PagedResultDto<EngineComponentDto>(
                count,
                entities.Select(MapToEntityDto).ToList());
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<EngineComponentDto>
 GetDto(EntityDto<string> input)
        {
            var info = await GetEntity(input);
            return MapToEntityDto(info);
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<EngineComponentDto>
 GetDtoById(string id)
        {
            var info = await GetEntityById(id);
            return MapToEntityDto(info);
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<EngineComponentDto>
 GetDtoByNo(string no)
        {
            var info = await GetEntityByNo(no);
            return MapToEntityDto(info);
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<EngineComponentInfo>
 GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<EngineComponentInfo>
 GetEntityById(string id)
        {
            // FirstOrDefaultAsync returns null when no row has this id, and that null is what the
            // DTO getters then map.
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<EngineComponentInfo>
 GetEntityByNo(string no)
        {
            // Fails through ThrowError when no key field name is set, before the base lookup by
            // number runs.
            if (string.IsNullOrEmpty(KeyFiledName)) ThrowError("NoKeyFieldName", true);
            return await base.GetEntityByNo(no);
        }
    }
}
