/*
 * Serves create, read, update, delete and dropdown data for engine model records kept in a
 * string-keyed repository, on top of a generic async CRUD base class. Create picks a generated
 * record id before handing the input to the base CreateEntity; Update and Delete mostly pass
 * through to the base, adding the permission checks for this module. Reads go to the repository
 * directly. The paged list also loads each model's related engine. Both select-list methods start
 * with an empty, preselected "请选择..." option followed by one entry per stored model.
 */
using System.Collections.Generic;
using System.Linq;
using WePlatform.WeModel.Model.Dto;
using System.Threading.Tasks;
using Abp.Authorization;
using IwbZero;
using IwbZero.Auditing;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using Abp.Domain.Repositories;
using Abp.Linq.Extensions;
using Abp.Runtime.Caching;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Model;
using WePlatform;

namespace WePlatform.WeModel.Model
{
    /// <summary>
    /// 实例类：推演模型服务
    /// </summary>
    [AbpAuthorize]
    [AuditLog("推演模型管理", "")]
    public class EngineModelAppService : IwbAsyncCrudAppService<EngineModelInfo,
        EngineModelDto, string, IwbPagedRequestDto, EngineModelCreateDto, EngineModelUpdateDto>, IEngineModelAppService
    {
        /// <summary>
        /// 构造函数赋值模型仓库
        /// </summary>
        /// <param name="cacheManager"></param>
        /// <param name="repository"></param>
        public EngineModelAppService(ICacheManager cacheManager, IRepository<EngineModelInfo, string> repository)
            : base(repository, "Id")
        {
            CacheManager = cacheManager;
        }

        /// <summary>
        /// 是否键是自动生成
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        #region //数据字典：

        /// <summary>
        /// 下拉列表框（SelectList）
        /// </summary>
        [DisableAuditing]
        public override async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetSelectList()
        {
            // Loads every model row with no filter, so the dropdown grows with the table.
            var list = await Repository.GetAllListAsync();
            var selectList = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>()
            {
                new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    // The empty Value makes a form post an empty string when the user keeps the
                    // placeholder.
                    Text = "请选择...",
                    Value = "",
                    Selected = true,
                }
            };

            // Options follow the order the repository returns; no sorting is applied.
            foreach (var item in list)
            {
                selectList.Add(new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                {
                    Value = item.Id,
                    Text = item.ModelName
                });
            }

            return selectList;
        }

        /// <summary>
        /// 下拉列表框（SelectList）
        /// </summary>
        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {

            var list = await Repository.GetAllListAsync();
            // Same placeholder as GetSelectList, written as raw HTML markup.
            var optionStr = "<option value=\"\" selected>请选择...</option>";

            foreach (var item in list)
            {
                // Both id and name are HTML-encoded, so quotes or angle brackets in a model name
                // cannot break the option markup.
                optionStr += "<option value=\"" + System.Web.HttpUtility.HtmlEncode(item.Id) + "\">" + System.Web.HttpUtility.HtmlEncode(item.ModelName) + "</option>";
            }

            return optionStr;

        }
        #endregion

        /// <summary>
        /// 创建模型信息
        /// </summary>
        /// <param name="input">数据传输类（创建模型信息）</param>
        /// <returns></returns>
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Create")]
        public override async Task Create(EngineModelCreateDto input)
        {
            //主键是自动生成。
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.EngineModelInfo);
            // Checks whether the freshly generated id is already in use.
            var entityOld = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (entityOld != null)
            {
                // On a collision one more id is drawn; this second id is not checked again.
                input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.EngineModelInfo);
            }

            // The flag is true only when the first generated id was already taken.
            await CreateEntity(input, entityOld != null);
        }

        /// <summary>
        /// 更新模型信息
        /// </summary>
        /// <param name="input">数据传输类（更新模型信息）</param>
        /// <returns></returns>
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Update")]
        public override async Task Update(EngineModelUpdateDto input)
        {
            // Passes null as the second argument, unlike Create, which passes the collision flag.
            await UpdateEntity(input, null);
        }

        /// <summary>
        /// 删除模型信息
        /// </summary>
        /// <param name="input">数据传输类（删除模型信息）</param>
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Delete")]
        public override Task Delete(EntityDto<string> input)
        {
            // Behaviour is the base Delete; the override exists so the Delete permission attribute
            // applies.
            return base.Delete(input);
        }

        /// <summary>
        /// 获得列表的数据传输类
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<PagedResultDto<EngineModelDto>> GetAll(IwbPagedRequestDto input)
        {
            // Get Items
            var query = Repository.GetAllIncluding(a => a.EngineInfo);
            // Filtering runs before counting, so totalCount is the size of the filtered set, not
            // of one page.
            query = ApplyFilter(query, input);

            // Counted before paging; after ApplyPaging the count would cover only the current
            // page.
            var totalCount = await AsyncQueryableExecuter.CountAsync(query);

            // Sorting comes before paging so each page is cut from a consistent order.
            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);

            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            // Each loaded entity is mapped to EngineModelDto; the result pairs the total with only
            // the current page's items.
            return new PagedResultDto<EngineModelDto>(totalCount, entities.Select(MapToEntityDto).ToList());
        }

        /// <summary>
        /// 获得数据传输类
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<EngineModelDto> GetDto(EntityDto<string> input)
        {
            // GetEntity forwards input.Id to GetEntityById, so both Get methods use the same
            // lookup.
            return MapToEntityDto(await GetEntity(input));
        }

        /// <summary>
        /// 通过Id获得数据传输类DTO
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<EngineModelDto> GetDtoById(string id)
        {
            return MapToEntityDto(await GetEntityById(id));
        }

        /// <summary>
        /// 检索Dto
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<EngineModelDto> GetDtoByNo(string no)
        {
            return MapToEntityDto(await GetEntityByNo(no));
        }

        #region //内部方法：

        /// <summary>
        /// 通过输入的GUID Id获得实体
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<EngineModelInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        /// <summary>
        /// 通过GUID Id获得模型信息实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<EngineModelInfo> GetEntityById(string id)
        {
            // FirstOrDefaultAsync returns null when no row has this id, and the caller passes that
            // null on to MapToEntityDto.
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);

        }

        /// <summary>
        /// 通过编号获得模型信息实体
        /// </summary>
        /// <param name="no">实体编号（Name）</param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.EngineModelMg.ModelMg.Query")]
        public override async Task<EngineModelInfo> GetEntityByNo(string no)
        {
            // A lookup by number needs a key field name, so an empty KeyFiledName stops the call
            // through ThrowError before any query runs.
            if (string.IsNullOrEmpty(KeyFiledName))
            {
                ThrowError("NoKeyFieldName", true);
            }

            // With a key field name present, the base class performs the lookup.
            return await base.GetEntityByNo(no);
        }
        #endregion
    }
}
