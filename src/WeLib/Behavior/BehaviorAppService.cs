/*
 * Creates, edits and reads behavior rules, along with three kinds of link rows that tie each rule
 * to role numbers, knowledge numbers and environment resource numbers. Create and Update change
 * the rule and then write its links: Create inserts every non-empty number it is given, and Update
 * compares the submitted numbers with the stored ones. Every read path (paged list, by id, by
 * number) goes through MapToEntityDto. That method parses the keyword string and runs its own link
 * queries for each entity. CreateFilteredQuery builds the filters for the paged list from a
 * generic field, value and comparison description.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Application.Services.Dto;
using Abp.Domain.Repositories;
using Abp.Configuration;
using Abp.Runtime.Caching;
using AutoMapper;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using WePlatform;
using IwbZero.AppServiceBase;
using IwbZero.Auditing;
using IwbZero.ToolCommon.Enum;
using IwbZero.ToolCommon.Lambda;
using IwbZero.ToolCommon.StringModel;
using WePlatform.WeLib.Behavior.Dto;

namespace WePlatform.WeLib.Behavior
{
    /// <summary>
    /// 行为规则库应用服务类
    /// </summary>
    [AbpAuthorize(new string[] { })]
    [AuditLog("行为规则库管理", "")]
    public class BehaviorAppService : IwbAsyncCrudAppService<BehaviorInfo, BehaviorDto, string, IwbPagedRequestDto, BehaviorCreateDto, BehaviorUpdateDto>
        , IBehaviorAppService
    {
        // The base class is given the key field name "Id". The three link repositories are kept so
        // that every write and read of a rule can also handle its role, knowledge and resource
        // links.
        public BehaviorAppService(ICacheManager cacheManager, IRepository<BehaviorInfo, string> repository,
            IRepository<BehaviorRelateRoleInfo> relateRoleRepository, IRepository<BehaviorKnowledgeInfo> bkRepository,
            IRepository<EnvironResourceRelatedInfo> errRepository) : base(repository, "Id")
        {
            RelateRoleRepository = relateRoleRepository;
            BkRepository = bkRepository;
            ErrRepository = errRepository;
            CacheManager = cacheManager;
        }

        // Overridden with no initializer, so it stays false. Create sets the Id itself from
        // AppGuidManager instead.
        protected override bool KeyIsAuto { get; set; }
        protected IRepository<BehaviorRelateRoleInfo> RelateRoleRepository { get; }
        protected IRepository<BehaviorKnowledgeInfo> BkRepository { get; }
        protected IRepository<EnvironResourceRelatedInfo> ErrRepository { get; }

        /// <summary>
        /// 下拉框
        /// </summary>
        /// <returns></returns>
        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            // Loads every rule with no filter or paging, so the list grows with the table.
            var resources = await Repository.GetAllListAsync();

            // The first entry is a placeholder with an empty value, and it is preselected. A form
            // that submits without a choice therefore sends an empty string.
            var listItems = new List<SelectListItem>()
            {
                new SelectListItem() {Text = "请选择...", Value = "", Selected = true}
            };
            foreach (var resourceInfo in resources)
                listItems.Add(new SelectListItem { Value = resourceInfo.Id, Text = resourceInfo.BehaviorName });
            return listItems;
        }

        /// <summary>
        /// 下拉框
        /// </summary>
        /// <returns></returns>
        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var resources = await Repository.GetAllListAsync();

            // Gives the same result as GetSelectList, but as a raw HTML option string. Both the Id
            // and the name are HTML-encoded, so markup characters in a rule name cannot break the
            // options.
            var listItems = "<option value=\"\" selected>请选择...</option>";
            foreach (var resourceInfo in resources)
                listItems += "<option value=\"" + System.Net.WebUtility.HtmlEncode(resourceInfo.Id) + "\">" +
                             System.Net.WebUtility.HtmlEncode(resourceInfo.BehaviorName) + "</option>";
            return listItems;
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Create")]
        public override async Task Create(BehaviorCreateDto input)
        {
            // The Id is made before any link row is written, because every link row stores it as
            // BehaviorNo or RelatedNo.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.Behavior);
            // Full-width commas are turned into ASCII commas, so later splitting on "," also works
            // for text typed with a full-width comma.
            input.BehaviorTag = input.BehaviorTag.Replace("，", ",");
            input.RuleKeyword = input.RuleKeyword.Replace("，", ",");

            //角色信息
            if (input.BehaviorRoleNos != null && input.BehaviorRoleNos.Any())
            {
                foreach (var roleNo in input.BehaviorRoleNos)
                {
                    // Blank numbers in the submitted list are skipped, so no link row with an
                    // empty number is created.
                    if (!roleNo.IsEmpty())
                        await RelateRoleRepository.InsertAsync(new BehaviorRelateRoleInfo()
                        {
                            BehaviorNo = input.Id,
                            RoleNo = roleNo
                        });
                }
            }
            //结果信息
            if (input.KnowledgeNos != null && input.KnowledgeNos.Any())
            {
                foreach (var knowledgeNo in input.KnowledgeNos)
                {
                    if (!knowledgeNo.IsEmpty())
                        await BkRepository.InsertAsync(new BehaviorKnowledgeInfo()
                        {
                            BehaviorNo = input.Id,
                            KnowledgeNo = knowledgeNo
                        });
                }
            }
            //资源信息，一个资源类型可能对应多个实例
            if (input.EnvironResourceNos != null && input.EnvironResourceNos.Any())
            {
                foreach (var errNo in input.EnvironResourceNos)
                {
                    if (!errNo.IsEmpty())
                    {
                        // RelatedType records that this resource link belongs to a behavior rule.
                        var errInfo= new EnvironResourceRelatedInfo()
                        {
                            EnvironResourceNo = errNo,
                            RelatedNo = input.Id,
                            RelatedType = DataLibType.Behavior.ToInt()
                        };

                        await ErrRepository.InsertAsync(errInfo);
                    }
                }
            }

            // The rule itself is stored only after all its link rows have been queued.
            await CreateEntity(input);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Update")]
        public override async Task Update(BehaviorUpdateDto input)
        {
            // Applies the same comma normalization as Create, so edited keywords and tags split
            // the same way.
            input.RuleKeyword = input.RuleKeyword.Replace("，", ",");
            input.BehaviorTag = input.BehaviorTag.Replace("，", ",");
            var dto = await UpdateEntity(input);
            //角色信息
            {
                // Updates role links by diff. The stored role numbers are loaded, each submitted
                // number is inserted if new or taken off the list if it already exists, and
                // whatever is left over is deleted. Example: stored {R1, R2} and submitted {R2,
                // R3} insert R3, keep R2 and delete R1.
                var relateRoles = await RelateRoleRepository.GetAll()
                    .Where(a => a.BehaviorNo == dto.Id).Select(a => a.RoleNo).ToListAsync();
                // If the submitted list is null or empty, nothing is taken off the list, so every
                // stored role link of the rule is deleted below.
                if (input.BehaviorRoleNos != null && input.BehaviorRoleNos.Any())
                {
                    foreach (var rn in input.BehaviorRoleNos)
                    {
                        if (rn.IsEmpty())
                            continue;
                        if (!relateRoles.Contains(rn))
                        {
                            await RelateRoleRepository.InsertAsync(new BehaviorRelateRoleInfo()
                            {
                                BehaviorNo = input.Id,
                                RoleNo = rn
                            });
                        }
                        else
                            relateRoles.Remove(rn);
                    }
                }

                //  更新数据中没用的
                if (relateRoles.Any())
                {
                    // At this point relateRoles holds only the stored numbers that were not
                    // resubmitted.
                    await RelateRoleRepository.DeleteAsync(a =>
                        a.BehaviorNo == dto.Id && relateRoles.Contains(a.RoleNo));
                }
            }

            //结果信息
            {
                // The knowledge links use the same insert, keep or delete diff as the roles, keyed
                // on KnowledgeNo.
                var knowledgeNos = await BkRepository.GetAll()
                    .Where(a => a.BehaviorNo == dto.Id).Select(a => a.KnowledgeNo).ToListAsync();
                if (input.KnowledgeNos != null && input.KnowledgeNos.Any())
                {
                    foreach (var kn in input.KnowledgeNos)
                    {
                        if (kn.IsEmpty())
                            continue;
                        if (!knowledgeNos.Contains(kn))
                        {
                            await BkRepository.InsertAsync(new BehaviorKnowledgeInfo()
                            {
                                BehaviorNo = input.Id,
                                KnowledgeNo = kn
                            });
                        }
                        else
                            knowledgeNos.Remove(kn);
                    }
                }

                //处理剩余
                if (knowledgeNos.Any())
                {
                    await BkRepository.DeleteAsync(a =>
                        a.BehaviorNo == dto.Id && knowledgeNos.Contains(a.KnowledgeNo));
                }
            }

            //资源信息，一个资源类型可能对应多个实例
            //1、处理余下的  2、添加新增的
            {
                // Stored resource links are found by RelatedNo alone, and then go through the same
                // diff on EnvironResourceNo.
                var errNos = await ErrRepository.GetAll().Where(a =>a.RelatedNo==dto.Id ).Select(a => a.EnvironResourceNo).ToListAsync();
                if (input.EnvironResourceNos != null && input.EnvironResourceNos.Any())
                {
                    foreach (var ern in input.EnvironResourceNos)
                    {
                        if (ern.IsEmpty())
                            continue;
                        if (!errNos.Contains(ern))
                        {
                            var errInfo = new EnvironResourceRelatedInfo()
                            {
                                EnvironResourceNo = ern,
                                RelatedNo = input.Id,
                                RelatedType = DataLibType.Behavior.ToInt()
                            };

                            await ErrRepository.InsertAsync(errInfo);
                        }
                        else
                            errNos.Remove(ern);
                    }
                }

                // Removes the resource links that were not in the submitted list.
                if (errNos.Any())
                    await ErrRepository.DeleteAsync(a => a.RelatedNo == dto.Id && errNos.Contains(a.EnvironResourceNo));
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Delete")]
        public override Task Delete(EntityDto<string> input)
        {
            return base.Delete(input);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<PagedResultDto<BehaviorDto>> GetAll(IwbPagedRequestDto input)
        {
            // The total is counted before sorting and paging, so it covers all filtered rows and
            // not just the current page.
            var query = CreateFilteredQuery(input);

            var entityCount = await AsyncQueryableExecuter.CountAsync(query);
            query = ApplySorting(query, input);
            query = ApplyPaging(query, input);
            var entities = await AsyncQueryableExecuter.ToListAsync(query);

            return new PagedResultDto<BehaviorDto>(
                entityCount,
                entities.Select(MapToEntityDto).ToList()
            );
        }

        /// <summary>
        /// 实体映射
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected override BehaviorDto MapToEntityDto(BehaviorInfo entity)
        {
            // Adds parsed keywords and link numbers to the base mapping.
            var dto = base.MapToEntityDto(entity);
            if (dto.RuleKeyword.IsNotEmpty())
            {
                var keywords = new List<KeywordDto>();
                // Each comma-separated entry is read as name:value. An entry without a value gets
                // "0". Example: "speed:3,brake" gives (speed, 3) and (brake, 0).
                var keywordArray = dto.RuleKeyword.StrToArray(",");
                //以前的处理方式
                if (dto.RuleKeyword.StartsWith("[[") && dto.RuleKeyword.EndsWith("]"))
                {
                    // For the older format, which starts with "[[" and ends with "]", only the
                    // first comma-separated segment is split again.
                    keywordArray = dto.RuleKeyword.StrToArray(",")[0].StrToArray(",");
                }

                // StrToArray may return null, so this check is needed before the loop.
                if (keywordArray != null)
                    foreach (var keyword in keywordArray)
                    {
                        var workKeyword = keyword.StrToArray(":");
                        var nk = workKeyword.Length >= 2
                            ? new KeywordDto(workKeyword[0], workKeyword[1])
                            : new KeywordDto(workKeyword[0], "0");
                        keywords.Add(nk);
                    }

                dto.Keywords = keywords;
            }

            //角色
            var roleQuery = RelateRoleRepository.GetAllIncluding(a => a.RoleInfo).Where(a => a.BehaviorNo == dto.Id);
            // Any() and the foreach below each run the query. The role names are read through the
            // RoleInfo navigation, which is why GetAllIncluding loads it.
            if (roleQuery.Any())
            {
                var roleNos = "";
                var roleNames = "";
                foreach (var item in roleQuery)
                {
                    // Builds parallel comma-joined strings, so the nth role number lines up with
                    // the nth role name.
                    roleNos += (roleNos == "" ? "" : ",") + item.RoleNo;
                    roleNames += (roleNames == "" ? "" : ",") + item.RoleInfo.RoleName;
                }

                dto.BehaviorRoleNos = roleNos;
                dto.BehaviorRoleNames = roleNames;
            }

            //结果
            var knowledgeNos = BkRepository.GetAll().Where(a => a.BehaviorNo == dto.Id)
                .Select(a => a.KnowledgeNo).ToList();
            // Unlike the roles, knowledge and resource numbers are always set, and become an empty
            // list when the rule has no links.
            dto.KnowledgeNos = knowledgeNos;

            // 资源
            var environResources = ErrRepository.GetAll().Where(a => a.RelatedNo == dto.Id).Select(a => a.EnvironResourceNo).ToList();
            dto.EnvironResourceNos = environResources;

            return dto;
        }

        /// <summary>
        /// 获取DTO
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<BehaviorDto> GetDto(EntityDto<string> input)
        {
            // Finds the entity through GetEntityById and maps it with the link-aware
            // MapToEntityDto.
            var model = await GetEntity(input);
            return MapToEntityDto(model);
        }

        /// <summary>
        /// 获取DTO
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<BehaviorDto> GetDtoById(string id)
        {
            var model = await GetEntityById(id);
            return MapToEntityDto(model);
        }

        /// <summary>
        /// 获取DTO
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<BehaviorDto> GetDtoByNo(string no)
        {
            var model = await GetEntityByNo(no);
            return MapToEntityDto(model);
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<BehaviorInfo> GetEntity(EntityDto<string> input)
        {
            return await GetEntityById(input.Id);
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<BehaviorInfo> GetEntityById(string id)
        {
            // Returns null when no rule has this Id.
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.BehaviorMg.Query")]
        public override async Task<BehaviorInfo> GetEntityByNo(string no)
        {
            // Raises an error when the service has no key field name. Otherwise the lookup is
            // handed to the base class.
            if (string.IsNullOrEmpty(KeyFiledName))
            {
                ThrowError("NoKeyFieldName", true);
            }

            return await base.GetEntityByNo(no);
        }

        /// <summary>
        /// 创建过滤器
        /// </summary>
        /// <returns></returns>
        protected override IQueryable<BehaviorInfo> CreateFilteredQuery(IwbPagedRequestDto input)
        {
            // The scene category is loaded with each rule, because the sceneCategory search below
            // filters on its CategoryPath.
            var query = Repository.GetAllIncluding(a => a.SceneCategoryInfo);

            // Filtering happens only when the request implements ICalrivexPagedRequest. Any other
            // request returns all rules, unfiltered.
            if (input is ICalrivexPagedRequest para)
            {
                if (!string.IsNullOrEmpty(para.KeyWords))
                {
                    object fv = para.KeyWords;
                    // The single KeyWords, KeyField, FieldType and ExpType set is turned into one
                    // expression by LambdaHelper. A null result leaves the query as it is.
                    var filter = LambdaHelper.GetExp<BehaviorInfo>(new LambdaObject()
                    {
                        FieldType = (LambdaFieldType) para.FieldType,
                        FieldName = para.KeyField,
                        FieldValue = fv,
                        ExpType = (LambdaExpType) para.ExpType
                    });
                    query = filter == null ? query : query.Where(filter);
                }

                var lstExp = new List<LambdaObject>();
                if (para.SearchList != null && para.SearchList.Count > 0)
                {
                    foreach (var item in para.SearchList)
                    {
                        // Search items with empty KeyWords are skipped completely.
                        if (!string.IsNullOrEmpty(item.KeyWords))
                        {
                           
                            //分类类型
                            if (item.KeyField.ToLower() == "sceneCategory".ToLower())
                            {
                                query = query.Where(a =>
                                    a.SceneCategoryInfo.CategoryPath.Contains(item.KeyWords));
                                continue;
                            }

                            object fv = item.KeyWords;
                            lstExp.Add(new LambdaObject()
                            {
                                FieldType = (LambdaFieldType) item.FieldType,
                                FieldName = item.KeyField,
                                FieldValue = fv,
                                ExpType = (LambdaExpType) item.ExpType
                            });
                        }
                        
                    }

                    // All the other search items go to LambdaHelper together as one list. If it
                    // returns null, the query stays unfiltered by them.
                    var and = LambdaHelper.GetExp<BehaviorInfo>(lstExp);
                    query = and == null ? query : query.Where(and);
                }
            }

            return query;
        }

        // Loads the full link rows for the rule and keeps only their role numbers, in memory.
        public async Task<List<string>> GetRoleNos(string no)
        {
            return (await RelateRoleRepository.GetAllListAsync(a => a.BehaviorNo == no)).Select(a => a.RoleNo)
                .ToList();
        }

        // Works like GetRoleNos, but for the knowledge links.
        public async Task<List<string>> GetKnowledgeNos(string no)
        {
            return (await BkRepository.GetAllListAsync(a => a.BehaviorNo == no)).Select(a => a.KnowledgeNo)
                .ToList();
        }
    }
}
