/*
 * Provides create, read, update and delete for engines over a string-keyed EngineInfo repository,
 * following the same flow as the transaction component service. Create generates the record id,
 * Update and Delete defer to the base, and the DTO getters load through GetEntityById or
 * GetEntityByNo before mapping. Unlike that service, each write and read method here also names a
 * permission under Pages.EngineModelMg.EngineMg, on top of the class-level sign-in requirement.
 * The select helpers list every engine by EngineName for dropdowns.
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
using WePlatform.WeModel.Engine.Dto;

namespace WePlatform.WeModel.Engine
{
    /// <summary>
    /// 推演引擎
    /// </summary>
    [AbpAuthorize]
    [IwbZero.Auditing.AuditLog("推演引擎管理", "")]
    public class EngineAppService : IwbAsyncCrudAppService
<EngineInfo, EngineDto,string,
IwbPagedRequestDto, EngineCreateDto, EngineUpdateDto>, IEngineAppService
    {
        /// <summary>
        /// Hands "Id" to the base constructor as its key argument and stores the injected cache
        /// manager in CacheManager.
        /// </summary>
        public EngineAppService(
            ICacheManager cacheManager, 
            IRepository<EngineInfo,string> repository)
            : base(repository,"Id")
        { 
            CacheManager = cacheManager;
        }

        /// <summary>
        /// An auto-property left at its default, false, unless set elsewhere.
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>>
 GetSelectList()
        {
            // Loads all engines. The result is the preselected empty-value placeholder followed by
            // one entry per engine, labelled by EngineName.
            var infos = await Repository.GetAllListAsync();
            var list =new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>
            {
                new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    Text="请选择...",
                    Value="",
                    Selected=true
                }
            };
            foreach(var info in infos)
            {
                list.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    Value=info.Id,
                    Text=info.EngineName,
                });
            }
            return list;
        }

        [Abp.Auditing.DisableAuditing]
        public override async Task
<string> GetSelectStr()
        {
            var infos = await Repository.GetAllListAsync();
            var s = "<option value=\"\" selected>请选择...</option>";
            foreach(var info in infos)
            {
                // Id and EngineName are HTML-encoded so a quote or angle bracket in a name cannot
                // break out of the option markup.
                s+="<option value=\""+System.Net.WebUtility.HtmlEncode(info.Id)+"\">"+System.Net.WebUtility.HtmlEncode(info.EngineName)+"</option>";
            }
            return s;
        }

        /// <summary>
        /// Create, Update and Delete each need their own permission, so a user allowed only to
        /// query engines cannot change them.
        /// </summary>
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Create"
}
)]
        public override async Task Create(EngineCreateDto input)
        {
            // The caller's Id is always replaced with the next generated record id for engines.
            input.Id = AppGuidManager.GetNextRecordId(DataLibType.EngineMg);

            var entity = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            // On a clash with an existing row, one more id is fetched asynchronously, and the
            // clash flag goes to CreateEntity as its second argument.
            if (entity != null)
            {
                input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.EngineMg);
            }
            await this.CreateEntity(input, entity != null);
        }

        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Update"
}
)]
        public override async Task Update(EngineUpdateDto input)
        {
            await this.UpdateEntity(input);
        }

        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Delete"
}
)]
        public override async Task Delete(EntityDto<string> input)
        {
            await base.Delete(input);
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<PagedResultDto<EngineDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            query = ApplyFilter(query, input);
            // Counting happens before sorting and paging, so the total spans every filtered match.
            // For example, 23 matches shown 10 per page still report 23.
            var count = await AsyncQueryableExecuter.CountAsync(query);

            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            return new PagedResultDto<EngineDto>(
                count,
                entities.Select(MapToEntityDto).ToList());
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<EngineDto>
 GetDto(EntityDto<string> input)
        {
            // GetEntity forwards only input.Id to GetEntityById, so both getters share one lookup.
            var info = await GetEntity(input);
            return MapToEntityDto(info);
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<EngineDto>
 GetDtoById(string id)
        {
            var info = await GetEntityById(id);
            return MapToEntityDto(info);
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<EngineDto>
 GetDtoByNo(string no)
        {
            var info = await GetEntityByNo(no);
            return MapToEntityDto(info);
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<EngineInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<EngineInfo> GetEntityById(string id)
        {
            // Returns null when no engine has this id.
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }

        [Abp.Auditing.DisableAuditing]
        [Abp.Authorization.AbpAuthorize(
new string[] {
  "Pages.EngineModelMg.EngineMg.Query"
}
)]
        public override async Task
<EngineInfo> GetEntityByNo(string no)
        {
            // Raises the NoKeyFieldName error through ThrowError when no key field name is
            // configured, instead of querying the base with it.
            if (string.IsNullOrEmpty(KeyFiledName)) ThrowError("NoKeyFieldName", true);
            return await base.GetEntityByNo(no);
        }
    }
}
