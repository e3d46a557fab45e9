/*
 * Serves scene flows over a string-keyed repository: dropdown lists, paged search, create, update,
 * delete, copy and finalisation. A flow starts in the in-edit state, set on Create and Copy, and
 * Solidify moves it to the finished state. Update and Delete check that state first and skip the
 * write for finished flows. Listing builds one filtered query from a keyword and a list of field
 * criteria, counts it, then sorts and pages it. The class requires an authenticated caller, and
 * most methods also demand a specific permission.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Abp.Authorization;
using Abp.Application.Services.Dto;
using Abp.Auditing;
using WePlatform.WeLib.SceneFlow.Dto;
using IwbZero.Auditing;
using WePlatform.WeLib.Package.Dto;
using IwbZero.AppServiceBase;
using IwbZero.ToolCommon.Lambda;
using IwbZero.ToolCommon.StringModel;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;

namespace WePlatform.WeLib.SceneFlow
{
    /// <summary>
    /// 情景流 应用程序
    /// </summary>
    [AbpAuthorize]
    [AuditLog("情景流")]
    public class SceneFlowAppService : IwbAsyncCrudAppService<SceneFlowInfo, SceneFlowDto, string, IwbPagedRequestDto, SceneFlowCreateDto, SceneFlowUpdateDto>, ISceneFlowAppService
    {

        /// <summary>
        /// The repository and the string "Id" go to the base constructor. The cache manager is
        /// stored on the inherited CacheManager property.
        /// </summary>
        public SceneFlowAppService(ICacheManager cacheManager, IRepository<SceneFlowInfo, string> repository) : base(repository, "Id")
        {
            CacheManager = cacheManager;
        }

        /// <summary>
        /// 键是否自动生成
        /// </summary>
        protected override bool KeyIsAuto { get; set; }

        #region 选择列表操作

        /// <summary>
        /// 获取下拉列表集合
        /// </summary>
        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            // Loads every flow with no filter or ordering, so the list follows the repository's
            // order and grows with the table.
            List<SceneFlowInfo> list = await Repository.GetAllListAsync();
            // The placeholder has an empty value and is pre-selected, so a form submitted without
            // a choice posts an empty string.
            List<SelectListItem> selectList = new List<SelectListItem>()
            {
                new SelectListItem {Text = "请选择...", Value = "", Selected = true}
            };
            foreach (var info in list)
            {
                selectList.Add(new SelectListItem { Value = info.Id, Text = info.FlowName });
            }
            return selectList;
        }

        /// <summary>
        /// 获取下拉列表HTML内容
        /// </summary>
        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            List<SceneFlowInfo> list = await Repository.GetAllListAsync();
            string strSelectHtml = "<option value=\"\" selected>请选择...</option>";
            foreach (var info in list)
            {
                // Id and FlowName are HTML-encoded, so quotes or angle brackets in a name render
                // as text inside the option tag.
                strSelectHtml = strSelectHtml + "<option value=\"" + WebUtility.HtmlEncode(info.Id) + "\">" + WebUtility.HtmlEncode(info.FlowName) + "</option>";
            }
            return strSelectHtml;
        }

        #endregion 选择列表操作

        #region 增删改查

        /// <summary>
        /// 创建情景流
        /// </summary>
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Create")]
        public override async Task Create(SceneFlowCreateDto input)
        {
            // Any Id sent by the client is replaced with the next record id generated for the
            // We_Lib library. The state is forced to InEdit, so a new flow is editable.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.We_Lib);
            input.SceneFlowState = (int)CurSceneFlowStateStatus.InEdit;
            await CreateEntity(input);
        }

        /// <summary>
        /// 情景流修改
        /// </summary>
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Update")]
        public override async Task Update(SceneFlowUpdateDto input)
        {
            // The stored entity is read only to test its state. A missing entity gives null, which
            // is not equal to Finish, so it passes on to UpdateEntity.
            var curEntity = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (curEntity?.SceneFlowState == (int)CurSceneFlowStateStatus.Finish)
            {
                // The return keeps UpdateEntity from running for a finished flow, however
                // CheckErrors reports the error.
                CheckErrors("情景流已固化确认，不能再操作！");
                return;
            }
            await UpdateEntity(input);
        }

        /// <summary>
        /// 情景流删除
        /// </summary>
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            // Same state guard as Update: a finished flow is not deleted, while an unknown id
            // passes on to the base Delete.
            var curEntity = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (curEntity?.SceneFlowState == (int)CurSceneFlowStateStatus.Finish)
            {
                CheckErrors("情景流已固化确认，不能再操作！");
                return;
            }
            await base.Delete(input);
        }

        /// <summary>
        /// 获取入口请求集合
        /// </summary>
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        [DisableAuditing]
        public override async Task<PagedResultDto<SceneFlowDto>> GetAll(IwbPagedRequestDto input)
        {
            var query = CreateFilteredQuery(input);
            // The count is taken before sorting and paging, so it covers every filtered row. For
            // example, 45 matches with a page size of 10 give a total of 45 and a list of 10.
            var queryCount = await AsyncQueryableExecuter.CountAsync(query);

            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);

            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            return new PagedResultDto<SceneFlowDto>(
                queryCount,
                entities.Select(MapToEntityDto).ToList()
            );
        }

        /// <summary>
        /// 获取情景流信息
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        public override async Task<SceneFlowDto> GetDto(EntityDto<string> input)
        {
            // GetEntity returns null for an unknown id, and that null goes straight to
            // MapToEntityDto.
            var info = await GetEntity(input);
            return MapToEntityDto(info);
        }

        /// <summary>
        /// 获取情景流信息
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        public override async Task<SceneFlowDto> GetDtoById(string id)
        {
            var info = await GetEntityById(id);
            return MapToEntityDto(info);
        }

        /// <summary>
        /// 获取情景流信息
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        public override async Task<SceneFlowDto> GetDtoByNo(string no)
        {
            var info = await GetEntityByNo(no);
            return MapToEntityDto(info);
        }

        /// <summary>
        /// 根据ID查询情景流信息（用于详情和更新！）
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        public override async Task<SceneFlowInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        /// <summary>
        /// 根据编号查询情景流信息
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        public override async Task<SceneFlowInfo> GetEntityById(string id)
        {
            // Returns null when no flow has this id.
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }

        /// <summary>
        /// 根据编号查询情景流信息
        /// </summary>
        [DisableAuditing]
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Query")]
        public override async Task<SceneFlowInfo> GetEntityByNo(string no)
        {
            //不允许不设置KeyFiledName值！
            if (string.IsNullOrEmpty(KeyFiledName))
                ThrowError("NoKeyFieldName");
            return await base.GetEntityByNo(no);
        }

        /// <summary>
        /// 创建一个可过滤的情景流查询。
        /// </summary>
        /// <param name="input"></param>
        protected override IQueryable<SceneFlowInfo> CreateFilteredQuery(IwbPagedRequestDto input)
        {
            // Eager-loads SceneCategoryInfo because the category filter below reads its
            // CategoryPath.
            var query = Repository.GetAllIncluding(a => a.SceneCategoryInfo);
            // A null request applies no filtering and returns every flow.
            if (input == null)
                return query;
            //处理关键字。
            if (!string.IsNullOrEmpty(input.KeyWords))
            {
                // The request's integer FieldType and ExpType are cast to enums. If GetExp yields
                // null, the keyword filter is dropped instead of failing.
                LambdaObject lamObj = new LambdaObject
                {
                    FieldType = (LambdaFieldType)input.FieldType,
                    FieldName = input.KeyField,
                    FieldValue = input.KeyWords,
                    ExpType = (LambdaExpType)input.ExpType
                };
                var expressionBody = lamObj.GetExp<SceneFlowInfo>();
                query = expressionBody != null ? query.Where(expressionBody) : query;
            }
            // Without a search list, only the keyword filter applies.
            if (input.SearchList == null || input.SearchList.Count <= 0)
                return query;
            //采用多字段组合搜索。--主要是针对关键字搜索信息。
            List<LambdaObject> lamList = new List<LambdaObject>();
            foreach (var search in input.SearchList)
            {
                // Blank criteria are ignored, so an empty search box does not narrow the results.
                if (string.IsNullOrEmpty(search.KeyWords))
                    continue;
                //情景流分类编号直接比对。
                if (search.KeyField.ToLower() == "sceneCategory".ToLower())
                {
                    // The field name is compared case-insensitively, and the category path is
                    // matched by substring. For example, keyword "A01" matches the paths "A01" and
                    // "A01B02".
                    query = query.Where(a => a.SceneCategoryInfo.CategoryPath.Contains(search.KeyWords));
                    continue;
                }
                #region 转换字段。
                LambdaObject lamObj = new LambdaObject
                {
                    FieldType = (LambdaFieldType)search.FieldType,
                    FieldName = search.KeyField,
                    FieldValue = search.KeyWords,
                    ExpType = (LambdaExpType)search.ExpType
                };
                lamList.Add(lamObj);
                #endregion 转换字段。
            }
            // All remaining criteria become one combined expression. How they are joined is
            // decided by GetExp.
            var expB = lamList.GetExp<SceneFlowInfo>();
            query = expB != null ? query.Where(expB) : query;
            return query;
        }

        #endregion 增删改查

        /// <summary>
        /// 拷贝对象并生成一个新的对象。
        /// </summary>
        /// <param name="input"></param>
        [AbpAuthorize("Pages.WePlayerMg.FlowMg.Copy")]
        [AuditLog("拷贝情景流")]
        public async Task Copy(EntityDto<string> input)
        {
            #region 参数处理。
            var info = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            if (info == null)
            {
                CheckErrors($"没有查询到编号为{input.Id}的情景流！");
            }
            // Mapping entity to DTO and back yields a separate entity instance carrying the
            // DTO-mapped values, not the original tracked object.
            var infoDto = MapToEntityDto(info);
            SceneFlowInfo newEntity = ObjectMapper.Map<SceneFlowInfo>(infoDto);
            #endregion 参数处理。
            // The copy gets a fresh id, a name suffix and the InEdit state, so copying a finished
            // flow gives an editable one. For example, "Intro" becomes "Intro_副本".
            newEntity.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.We_Lib);
            newEntity.FlowName += "_副本";
            newEntity.SceneFlowState = (int)CurSceneFlowStateStatus.InEdit;
            await Repository.InsertAsync(newEntity);
        }

        /// <summary>
        /// 固化和确定情景流
        /// </summary>
        public async Task Solidify(SolidifyDto input)
        {
            #region 参数处理。
            var info = await Repository.FirstOrDefaultAsync(a => a.Id == input.Id);
            // Both guards return before any change, so a missing or already finished flow is never
            // written.
            if (info == null)
            {
                CheckErrors($"没有查询到编号为{input.Id}的情景流！");
                return;
            }
            if (info.SceneFlowState == (int)CurSceneFlowStateStatus.Finish)
            {
                CheckErrors("情景流已固化确认，请勿重复操作！");
                return;
            }
            #endregion 参数处理。
            // An empty NewName keeps the current name. Otherwise the flow is renamed in the same
            // update that marks it finished.
            info.FlowName = StringHelper.IsEmpty(input.NewName) ? info.FlowName : input.NewName;
            info.SceneFlowState = (int)CurSceneFlowStateStatus.Finish;
            await Repository.UpdateAsync(info);
        }
    }
}
