/*
 * Manages scene records: create, update, delete and query them, keep their link rows in step, and
 * move them in and out of Excel workbooks. The link rows are scene–behavior pairs with weight and
 * evaluation type, environment-resource links and guide links. Create writes the link rows before
 * the scene. Update saves the scene first, then compares each stored link set against the input:
 * new numbers are inserted, matched ones are kept or refreshed, and stored ones left unmatched are
 * deleted. Import walks the "Scene" sheet from row 3 through ImportScene, SaveScene, SaveBehavior,
 * SaveBehaviorRoles and SaveSceneBehavior, which insert or update as they go. Export and
 * ExportTemplate fill the same template layout, and InitExcel adds the marker cell and dropdown
 * validations that Import later checks and reads back.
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
using Abp.Domain.Repositories;
using Abp.Extensions;
using Abp.UI;
using IwbZero.AppServiceBase;
using IwbZero.Auditing;
using IwbZero.ToolCommon.FileHelpers;
using IwbZero.ToolCommon.Lambda;
using IwbZero.ToolCommon.LogHelpers;
using IwbZero.ToolCommon.StringModel;
using NPOI.SS.UserModel;
using WePlatform.WeLib.Scene.Dto;
using System.Configuration;
using Abp.Application.Services.Dto;
using Abp.Runtime.Caching;
using WePlatform.WeBase.SceneCategory;
using WeEngine.Enum;
using IwbZero.ToolCommon.Enum;

namespace WePlatform.WeLib.Scene
{
    /// <summary>
    /// Class-level AbpAuthorize requires a signed-in user for every method; most methods add a
    /// named permission on top of that.
    /// </summary>
    [AbpAuthorize]
    [AuditLog("情景库管理")]
    public class SceneAppService : IwbAsyncCrudAppService<SceneInfo, SceneDto, string, IwbPagedRequestDto, SceneCreateDto, SceneUpdateDto>, ISceneAppService
    {
        /// <summary>
        /// Passes "Id" to the base as the key field name, which GetEntityByNo requires to be
        /// non-empty.
        /// </summary>
        public SceneAppService(ICacheManager cacheManager, IRepository<SceneInfo, string> repository,
            IRepository<SceneBehaviorInfo> sbRepository, IRepository<EnvironResourceRelatedInfo> errRepository,
            IRepository<GuideRelatedInfo> grRepository, IRepository<WeBase.SceneCategoryInfo, string> scRepository,
            IRepository<BehaviorInfo,string> behaviorRepository,IRepository<WeBase.RoleRelateCategoryInfo> rcRepository,
            IRepository<BehaviorRelateRoleInfo> brrRepository)
            : base(repository, "Id")
        {
            SbRepository = sbRepository;
            ErrRepository = errRepository;
            GrRepository = grRepository;
            ScRepository = scRepository;
            BehaviorRepository = behaviorRepository;
            RcRepository = rcRepository;
            BrrRepository = brrRepository;
            CacheManager = cacheManager;
        }

        /// <summary>
        /// Left at its default of false; Create and the import path assign ids themselves from
        /// AppGuidManager.
        /// </summary>
        protected override bool KeyIsAuto { get; set; }
        protected IRepository<BehaviorInfo, string> BehaviorRepository { get; }
        /// <summary>
        /// Scene–behavior link rows. Update, ImportScene and SaveSceneBehavior treat the pair of
        /// SceneNo and BehaviorNo as the identity of a row.
        /// </summary>
        protected IRepository<SceneBehaviorInfo> SbRepository { get; }
        protected IRepository<WeBase.SceneCategoryInfo, string> ScRepository { get; }
        /// <summary>
        /// Environment-resource links. Rows written here set RelatedType to the Scene value, and
        /// GetSceneEnvironResourceNos filters on it.
        /// </summary>
        protected IRepository<EnvironResourceRelatedInfo> ErrRepository { get; }
        protected IRepository<GuideRelatedInfo> GrRepository { get; }
        /// <summary>
        /// Category-to-role links, read only by GetCategoryRoles to build the role dropdowns.
        /// </summary>
        protected IRepository<WeBase.RoleRelateCategoryInfo> RcRepository { get; }
        /// <summary>
        /// Behavior-to-role links, written by SaveBehaviorRoles and read by ExportBehavior.
        /// </summary>
        protected IRepository<BehaviorRelateRoleInfo> BrrRepository { get; }

        [DisableAuditing]
        public override async Task<List<SelectListItem>> GetSelectList()
        {
            // Loads every scene. The list starts with a placeholder entry that has an empty value
            // and is preselected, followed by one item per scene in the order the repository
            // returns them.
            var list = await Repository.GetAllListAsync();
            var sl = new List<SelectListItem> { new SelectListItem { Text = "请选择...", Value = "", Selected = true } };
            foreach (var info in list)
            {
                sl.Add(new SelectListItem { Value = info.Id, Text = info.Name });
            }
            return sl;
        }

        [DisableAuditing]
        public override async Task<string> GetSelectStr()
        {
            var list = await Repository.GetAllListAsync();
            // Builds the same list as raw option markup. Ids and names are HTML-encoded so that
            // quotes or angle brackets in a name cannot break the markup.
            var sl = "<option value=\"\" selected>请选择...</option>";
            foreach (var info in list)
            {
                sl += "<option value=\"" + System.Net.WebUtility.HtmlEncode(info.Id) + "\">" + System.Net.WebUtility.HtmlEncode(info.Name) + "</option>";
            }
            return sl;
        }

        [AbpAuthorize("Pages.ResourceMg.SceneMg.Create")]
        public override async Task Create(SceneCreateDto input)
        {
            // The id is drawn first because every link row below needs it as SceneNo or RelatedNo
            // before the scene itself is inserted.
            input.Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.Scene);
            //add sceneBehavior
            if (input.SceneBehaviors != null && input.SceneBehaviors.Any())
            {
                foreach (var behaviorDto in input.SceneBehaviors)
                {
                    // The mapped DTO does not carry the new id, so SceneNo is overwritten after
                    // mapping.
                    var sceneBehavior = ObjectMapper.Map<SceneBehaviorInfo>(behaviorDto);
                    sceneBehavior.SceneNo = input.Id;
                    await SbRepository.InsertAsync(sceneBehavior);
                }
            }

            //add ErrRepository
            if (input.EnvironResourceNos.Any())
            {
                foreach (var errNo in input.EnvironResourceNos)
                {
                    // Blank entries are skipped, so a list such as ["", "E1"] yields a single link
                    // row.
                    if (!errNo.IsEmpty())
                    {
                        var eri = new EnvironResourceRelatedInfo
                        {
                            EnvironResourceNo = errNo,
                            RelatedNo = input.Id,
                            RelatedType = EnumHelper.ToInt(DataLibType.Scene)
                        };
                        await ErrRepository.InsertAsync(eri);
                    }
                }
            }
            //save variable
            var czstr = "";
            // Joins the variable list with commas, for example ["a","b","c"] becomes "a,b,c". A
            // null or empty list stores "".
            if (input.Variables != null && input.Variables.Any())
                foreach (var czx in input.Variables)
                    czstr += $"{(czstr == "" ? "" : ",")}{czx}";
            input.Variable = czstr;
            //add guide
            if (input.GuideNos.IsNotEmpty())
            {
                // GuideNos is one comma-separated string. Empty segments, as in "G1,,G2", are
                // skipped, leaving two links.
                var guides = input.GuideNos.Split(',');
                foreach (var guide in guides)
                {
                    if (!guide.IsEmpty())
                    {
                        var gri = new GuideRelatedInfo
                        {
                            GuideNo = guide,
                            RelatedNo = input.Id,
                            RelatedType = EnumHelper.ToInt(DataLibType.Scene)
                        };
                        await GrRepository.InsertAsync(gri);
                    }
                }
            }
            // The scene row is inserted only after all its link rows have been queued under the
            // same id.
            await CreateEntity(input, true);
        }

        [AbpAuthorize("Pages.ResourceMg.SceneMg.Update")]
        public override async Task Update(SceneUpdateDto input)
        {
            // Variables are joined exactly as in Create, so GetSceneVariable can split them back.
            var czstr = "";
            if (input.Variables != null && input.Variables.Any())
                foreach (var czx in input.Variables)
                    czstr += $"{(czstr == "" ? "" : ",")}{czx}";
            input.Variable = czstr;
            // The scene is saved first, and its returned id keys all three link comparisons below.
            var dto = await UpdateEntity(input);
            //edit sceneBehavior
            var sceneBehaviorNos = await SbRepository.GetAll().Where(a => a.SceneNo == dto.Id).Select(a => a.BehaviorNo).ToListAsync();
            // sceneBehaviorNos starts as the stored behavior numbers. Each incoming behavior that
            // is already stored gets updated and removed from that list, each new one gets
            // inserted, and whatever remains is deleted afterwards. Example: stored [B1,B2] and
            // incoming [B2,B3] gives B3 inserted, B2 updated and B1 deleted. A null or empty input
            // list deletes every stored link.
            if (input.SceneBehaviors != null && input.SceneBehaviors.Any())
            {
                foreach (var behaviorDto in input.SceneBehaviors)
                {
                    // A blank BehaviorNo is ignored, so it neither adds a link nor keeps a stored
                    // one alive.
                    if (!behaviorDto.BehaviorNo.IsEmpty())
                    {
                        if (!sceneBehaviorNos.Contains(behaviorDto.BehaviorNo))
                        {
                            var sceneBehavior = ObjectMapper.Map<SceneBehaviorInfo>(behaviorDto);
                            sceneBehavior.SceneNo = input.Id;
                            await SbRepository.InsertAsync(sceneBehavior);
                        }
                        else
                        {
                            // Only the evaluation type and weight are copied onto the stored row;
                            // the pair keys stay unchanged.
                            var oldSb = await SbRepository.FirstOrDefaultAsync(a => a.SceneNo == input.Id && a.BehaviorNo == behaviorDto.BehaviorNo);
                            oldSb.BehaviorEvalType = behaviorDto.BehaviorEvalType;
                            oldSb.BehaviorWeight = behaviorDto.BehaviorWeight;
                            await SbRepository.UpdateAsync(oldSb);
                            sceneBehaviorNos.Remove(behaviorDto.BehaviorNo);
                        }
                    }
                }
            }
            // Leftover behaviors are deleted one call per behavior number.
            if (sceneBehaviorNos.Any())
            {
                foreach (var behaviorNo in sceneBehaviorNos)
                {
                    await SbRepository.DeleteAsync(a => a.SceneNo == dto.Id && a.BehaviorNo == behaviorNo);
                }
            }
            //edit environmentResource
            var errNos = await ErrRepository.GetAll().Where(a => a.RelatedNo == dto.Id).Select(a => a.EnvironResourceNo).ToListAsync();
            // Same comparison for environment resources. A matched number needs no update because
            // the link row holds nothing else, so it is only struck from errNos.
            if (input.EnvironResourceNos.Any())
            {
                foreach (var errNo in input.EnvironResourceNos)
                {
                    if (!errNo.IsEmpty())
                    {
                        if (!errNos.Contains(errNo))
                        {
                            var eri = new EnvironResourceRelatedInfo
                            {
                                EnvironResourceNo = errNo,
                                RelatedNo = input.Id,
                                RelatedType = EnumHelper.ToInt(DataLibType.Scene)
                            };
                            await ErrRepository.InsertAsync(eri);
                        }
                        else
                        {
                            errNos.Remove(errNo);
                        }
                    }
                }
            }
            if (errNos.Any())
            {
                // All leftover resource links are removed in one delete that is filtered by the
                // remaining numbers.
                await ErrRepository.DeleteAsync(a => a.RelatedNo == dto.Id && errNos.Contains(a.EnvironResourceNo));
            }
            //edit guide
            var grNos = await GrRepository.GetAll().Where(a => a.RelatedNo == dto.Id).Select(a => a.GuideNo).ToListAsync();
            // Same comparison for guides. If GuideNos is empty the loop is skipped and every
            // stored guide link for the scene falls into the delete below.
            if (input.GuideNos.IsNotEmpty())
            {
                var guides = input.GuideNos.Split(',');
                foreach (var guide in guides)
                {
                    if (!guide.IsEmpty())
                    {
                        if (!grNos.Contains(guide))
                        {
                            var gri = new GuideRelatedInfo
                            {
                                GuideNo = guide,
                                RelatedNo = input.Id,
                                RelatedType = EnumHelper.ToInt(DataLibType.Scene)
                            };
                            await GrRepository.InsertAsync(gri);
                        }
                        else
                        {
                            grNos.Remove(guide);
                        }
                    }
                }
            }
            if (grNos.Any())
            {
                await GrRepository.DeleteAsync(a => a.RelatedNo == dto.Id && grNos.Contains(a.GuideNo));
            }
        }

        [AbpAuthorize("Pages.ResourceMg.SceneMg.Delete")]
        public override async Task Delete(EntityDto<string> input)
        {
            // Only forwards to the base; the override exists to attach the delete permission.
            await base.Delete(input);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<PagedResultDto<SceneDto>> GetAll(IwbPagedRequestDto input)
        {
            // The count is taken over the filtered query before sorting and paging, so TotalCount
            // reflects every match rather than just one page.
            var filteredScenes = CreateFilteredQuery(input);
            var resultCount = await AsyncQueryableExecuter.CountAsync(filteredScenes);
            var scenes = await AsyncQueryableExecuter.ToListAsync(ApplyPaging(ApplySorting(filteredScenes, input), input));
            return new PagedResultDto<SceneDto>(
                resultCount,
                scenes.Select(MapToEntityDto).ToList()
                );
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<SceneDto> GetDto(EntityDto<string> input)
        {
            // Resolves through GetEntityById, so a missing id reaches MapToEntityDto as null.
            var entity = await GetEntity(input);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<SceneDto> GetDtoById(string id)
        {
            var entity = await GetEntityById(id);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<SceneDto> GetDtoByNo(string no)
        {
            var entity = await GetEntityByNo(no);
            return MapToEntityDto(entity);
        }

        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<SceneInfo> GetEntity(EntityDto<string> input)
        {
            // Looks the entity up by Id only; other fields of the input are ignored.
            return await GetEntityById(input.Id);
        }
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<SceneInfo> GetEntityById(string id)
        {
            return await Repository.FirstOrDefaultAsync(a => a.Id == id);
        }
        [DisableAuditing]
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Query")]
        public override async Task<SceneInfo> GetEntityByNo(string no)
        {
            // KeyFiledName is set to "Id" in the constructor; ThrowError is called if it is empty
            // before the base lookup runs.
            if (KeyFiledName.IsNullOrEmpty())
            {
                ThrowError("NoKeyFieldName", true);
            }
            return await base.GetEntityByNo(no);
        }

        /// <summary>
        /// Includes SceneCategoryInfo so that the category filter below can navigate to
        /// CategoryPath, and so exported rows can show the category name. A null input returns
        /// every scene unfiltered.
        /// </summary>
        protected override IQueryable<SceneInfo> CreateFilteredQuery(IwbPagedRequestDto input)
        {
            var query = Repository.GetAllIncluding(a => a.SceneCategoryInfo);
            if (input == null)
            {
                return query;
            }
            //关键字搜索
            if (!string.IsNullOrEmpty(input.KeyWords))
            {
                var value = input.KeyWords;
                // The single keyword search goes through LambdaHelper. If it produces no
                // expression, the query is left unchanged rather than emptied.
                var queryExp =
                    LambdaHelper.GetExp<SceneInfo>(
                        new LambdaObject { FieldType = (LambdaFieldType)input.FieldType, FieldName = input.KeyField, FieldValue = value, ExpType = (LambdaExpType)input.ExpType });
                query = queryExp != null ? query.Where(queryExp) : query;
            }
            //多条件精确查询
            if (input.SearchList != null && input.SearchList.Count > 0)
            {
                var expList = new List<LambdaObject>();
                foreach (var searchDto in input.SearchList)
                {
                    if (!string.IsNullOrEmpty(searchDto.KeyWords))
                    {
                        // The key "sceneCategory" is matched case-insensitively and handled
                        // specially: its value is matched as a substring of the category's
                        // CategoryPath instead of going through LambdaHelper.
                        if (searchDto.KeyField.ToLower() == "sceneCategory".ToLower())
                        {
                            query = query.Where(a => a.SceneCategoryInfo.CategoryPath.Contains(searchDto.KeyWords));
                        }
                        else
                        {
                            var value = searchDto.KeyWords;
                            // Every other non-empty condition is collected, and all of them are
                            // combined into one expression by LambdaHelper.GetExp below.
                            expList.Add(new LambdaObject(){ FieldType = (LambdaFieldType)searchDto.FieldType, FieldName = searchDto.KeyField, FieldValue = value, ExpType = (LambdaExpType)searchDto.ExpType });
                        }
                    }
                }
                var queryExp = LambdaHelper.GetExp<SceneInfo>(expList);
                query = queryExp != null ? query.Where(queryExp) : query;
            }
            return query;
        }

        [DisableAuditing]
        public async Task<List<string>> GetSceneGuideByNo(string no)
        {
            var list=new List<string>();
            var type = EnumHelper.ToInt(DataLibType.Scene);
            // Loads guide links of Scene type with their guide records attached. The result always
            // has two elements: the guide numbers joined by commas, then the guide names in the
            // same order. Example: G1 "A" and G2 "B" give ["G1,G2","A,B"]; no links give ["",""].
            var results= await GrRepository.GetAllIncluding(a => a.GuideInfo).Where(a => a.RelatedNo == no && a.RelatedType == type).ToListAsync();
            list.Add(string.Join(",", results.Select(a => a.GuideNo).ToArray()));
            list.Add(string.Join(",", results.Select(a => a.GuideInfo.Name).ToArray()));
            return list;
        }

        [DisableAuditing]
        public async Task<List<SceneBehaviorDto>> GetSceneBehavior(string no)
        {
            // Projects inside the query, so only the listed fields are read. Rows are ordered by
            // the behavior's category number, which groups behaviors of one category together.
            return await SbRepository.GetAllIncluding(a => a.BehaviorInfo.SceneCategoryInfo).Where(a => a.SceneNo == no).OrderBy(a => a.BehaviorInfo.SceneCategory).Select(a => new SceneBehaviorDto
            {
                BehaviorNo = a.BehaviorNo,
                BehaviorName = a.BehaviorInfo.BehaviorName,
                BehaviorTypeNo = a.BehaviorInfo.SceneCategory,
                BehaviorTypeName = a.BehaviorInfo.SceneCategoryInfo.CategoryName,
                BehaviorWeight = a.BehaviorWeight,
                BehaviorEvalType = a.BehaviorEvalType
            }).ToListAsync();
        }

        [DisableAuditing]
        public async Task<List<string>> GetSceneEnvironResourceNos(string no)
        {
            // Only links tagged with the Scene type are returned, as bare resource numbers.
            var type = EnumHelper.ToInt(DataLibType.Scene);
            return (await ErrRepository.GetAllListAsync(a => a.RelatedNo == no && a.RelatedType == type)).Select(a => a.EnvironResourceNo).ToList();
        }

        [DisableAuditing]
        public async Task<List<VariableDto>> GetSceneVariable(string no)
        {
            // A missing scene or a null Variable is treated as an empty string. Each
            // comma-separated piece becomes one VariableDto.
            var vInfo = await Repository.FirstOrDefaultAsync(a => a.Id == no);
            string[] czArray = StringHelper.StrToArray(vInfo?.Variable ?? "", ",");
            var czs = new List<VariableDto>();
            foreach (var s in czArray)
            {
                czs.Add(new VariableDto(s));
            }
            return czs;
        }

        /// <summary>
        /// Marker value taken from app settings, with a built-in fallback. InitExcel writes it into
        /// the template and Import rejects any sheet whose marker cell differs from it.
        /// </summary>
        private string Password => ConfigurationManager.AppSettings["TEMPLATE.EXCEL.SCENE.CHECK.NO"] ??
                                   "Iwb_Scene_V1.0.0";

        /// <summary>
        /// RequireAllPermissions means the caller needs both create and update rights, because an
        /// import can do either.
        /// </summary>
        [AbpAuthorize("Pages.ResourceMg.SceneMg.Create", "Pages.ResourceMg.SceneMg.Update", RequireAllPermissions = true)]
        [AuditLog("导入情景")]
        public async Task Import(UploadSceneDto input)
        {
            // Empty content and any extension other than "xlsx" are reported through CheckErrors
            // before anything is written to disk.
            if (StringHelper.IsEmpty(input.ExcelInfo))
                CheckErrors("未接收到上传文件，请检查后再试！");

            if (input.ExcelExt != "xlsx")
                CheckErrors("模板异常，请使用正确的模板填充数据后再导入。");

            // Stored under a year-month folder. The name is prefixed with day and time, for
            // example the 5th at 14:30:25.12 gives "0514302512-". GetFileName strips any directory
            // part of the client-supplied name.
            var filePath = string.Format("Upload/Excel/Scene/{0:yyyyMM}", DateTime.Now);
            var fileName = $"{DateTime.Now:ddHHmmssff}-{System.IO.Path.GetFileName(input.ExcelName ?? "")}";
            await AttachFileManager.FileUpload(input.ExcelInfo, filePath, fileName, input.ExcelExt);
            // The workbook is read back from the copy just saved on disk, not from the uploaded
            // content.
            var work = ExcelHelper.CreateWorkBook07(AppDomain.CurrentDomain.BaseDirectory + filePath + "/" + fileName + "." + input.ExcelExt);

            var sheet = work.GetSheet("Scene");
            if (sheet == null)
                CheckErrors("模板异常，请使用最新的模板填充数据后再导入。(从系统中下载最新模板)");
            else
            {
                // Reads the marker cell at row 1, column 27 as ExcelHelper indexes them, the same
                // cell InitExcel writes.
                var cell = ExcelHelper.GenerateCell(sheet, 1, 27);
                if (cell.StringCellValue != Password)
                    CheckErrors("模板异常，请使用最新的模板填充数据后再导入(从系统中下载最新模板)。");
                else
                {
                    // Data rows start at index 3, matching where Export and the template place the
                    // first scene.
                    int rowIndex = 3;
                    // Sheets whose LastRowNum exceeds 10000 are refused. Formatted blank rows also
                    // count toward LastRowNum.
                    if (sheet.LastRowNum > 10000)
                        CheckErrors("导入数量太大，请分批导入。（如果记录条数小于10000，请检查空白行的格式）");
                    else
                    {
                        // ImportScene consumes one scene block or one skipped row and returns the
                        // index to continue from.
                        while (rowIndex <= sheet.LastRowNum)
                        {
                            rowIndex = await ImportScene(sheet, rowIndex);
                        }
                    }
                }
            }
        }

        private async Task<int> ImportScene(ISheet sheet, int rowIndex)
        {
            var row = ExcelHelper.GenerateRow(sheet, rowIndex);
            // A row whose name column (2) is empty is skipped as a single row.
            if (!(ExcelHelper.GenerateCell(row, 2).StringCellValue ?? "").IsEmpty())
            {
                var sceneNo = await SaveScene(row);
                // Reads the merged region at column 0 of this row. Its RowSpan is how many sheet
                // rows, starting with this one, hold this scene's behaviors.
                Dimension dimension = default(Dimension);
                ExcelExtension.IsMergeCell(sheet, row.RowNum, 0, ref dimension);
                // Snapshot of the scene's stored behavior links. Each behavior found in the block
                // is struck from it, and any that remain are deleted. Example: a block with
                // B1,B2,B3 against stored B1,B4 deletes B4.
                var bNos = await SbRepository.GetAll().Where(a => a.SceneNo == sceneNo)
                    .Select(a => a.BehaviorNo)
                    .ToListAsync();
                for (int i = 0; i < dimension.RowSpan; i++)
                {
                    var bRow = ExcelHelper.GenerateRow(sheet, rowIndex);
                    var behaviorNo = await SaveBehavior(bRow, sceneNo);
                    // The behavior id is returned even when no weight was written. Such a behavior
                    // is struck from bNos, so an existing link for it survives.
                    if (bNos.Contains(behaviorNo))
                        bNos.Remove(behaviorNo);
                    rowIndex++;
                }
                if (bNos.Count > 0)
                {
                   await SbRepository.DeleteAsync(a => a.SceneNo == sceneNo && bNos.Contains(a.BehaviorNo));
                }
            }
            else
            {
                rowIndex++;
            }
            return rowIndex;
        }

        /// <summary>
        /// Scene columns are 1 id, 2 name, 3 category, 4 tag, 5 description and 6 variables.
        /// columnIndex advances as each cell is read, so the catch can point at the cell being read
        /// with its 1-based row (RowNum + 1).
        /// </summary>
        private async Task<string> SaveScene(IRow row)
        {
            int columnIndex = 1;
            try
            {
                var id = ExcelHelper.GenerateCell(row, columnIndex).StringCellValue ?? "";
                // An empty id, or one not in the repository, produces a new scene with a fresh id.
                // Otherwise the existing scene is overwritten.
                var scene = id.IsEmpty() ? null : (await Repository.FirstOrDefaultAsync(a => a.Id == id));
                var name= ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                // Names are cut to 50 characters.
                if (name.Length > 50)
                    name = name.Substring(0, 50);
                if (scene == null)
                {
                    scene = new WeLib.Scene.SceneInfo { Id=await AppGuidManager.GetNextRecordIdAsync(DataLibType.Scene),Name=name };
                    scene.SceneCategory = GetTypeNo(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "");
                    scene.SceneTag = ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                    scene.Description = ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                    scene.Variable = CheckString(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "");
                    // New scenes from Excel always get SceneType.DisPlay; updates leave the
                    // existing type alone.
                    scene.SceneType = (int)SceneType.DisPlay;
                    await Repository.InsertAndGetIdAsync(scene);
                }
                else
                {
                    scene.Name = name;
                    // GetTypeNo keeps the text inside parentheses, so "Fire\r\n(C01)" becomes
                    // "C01". A null cell falls back to the current category wrapped in
                    // parentheses, which keeps it unchanged.
                    scene.SceneCategory = GetTypeNo(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? $"({scene.SceneCategory})");
                    scene.SceneTag = ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                    scene.Description = ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                    scene.Variable = CheckString(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "");
                    await Repository.UpdateAsync(scene);
                }
                return scene.Id;
            }
            catch (Exception e)
            {
                LogHelper.LogError(this, e);
                throw new UserFriendlyException($"[{ExcelHelper.ConvertColumnName(columnIndex - 1)}{row.RowNum + 1}]内容出错，请检查后再试。");
            }
        }

        /// <summary>
        /// Behavior columns are 7 id, 8 name, 9 category, 10 tag, 11 description, 12 roles, 13 rule
        /// keyword, 14 evaluation type and 15 weight. columnIndex is kept current for the error
        /// cell in the catch.
        /// </summary>
        private async Task<string> SaveBehavior(IRow row,string sceneNo)
        {
            int columnIndex = 7;
            try
            {
                var id = ExcelHelper.GenerateCell(row, columnIndex).StringCellValue ?? "";
                var behavior = id.IsEmpty() ? null : (await BehaviorRepository.FirstOrDefaultAsync(a => a.Id == id));
                columnIndex = 8;
                var name = ExcelHelper.GenerateCell(row, columnIndex).StringCellValue ?? "";
                if (name.Length > 50)
                    name = name.Substring(0, 50);
                var description = ExcelHelper.GenerateCell(row,11).StringCellValue ?? "";
                if (behavior == null)
                {
                    // If the id is missing or unknown, an existing behavior with the same name is
                    // reused as it stands, and its other cells are not applied. Only when neither
                    // lookup finds one is a new behavior created.
                    behavior =
                        await BehaviorRepository.FirstOrDefaultAsync(a => a.BehaviorName == name);

                    if (behavior == null)
                    {
                        behavior = new BehaviorInfo { Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.Behavior),BehaviorName = name }; ;
                        behavior.SceneCategory = GetTypeNo(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "");
                        var behaviorTag = ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                        // Full-width commas become ASCII and repeated commas collapse, so " a，，b "
                        // becomes "a,b".
                        behaviorTag = behaviorTag.Trim().Replace("，", ",");
                        while (behaviorTag.Contains(",,"))
                        {
                            behaviorTag = behaviorTag.Trim().Replace(",,", ",");
                        }
                        behavior.BehaviorTag =
                            behaviorTag;
                        behavior.Description = description;
                        // Skips columns 11 (description, already read) and 12 (roles), landing the
                        // next ++ on rule keyword at column 13.
                        columnIndex += 2;
                        behavior.RuleKeyword = CheckString(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "");
                        behavior.RoleLogicType = 0;
                        await BehaviorRepository.InsertAndGetIdAsync(behavior);
                        // Saves the new behavior within the current unit of work before role and
                        // scene links are written against its id.
                        await CurrentUnitOfWork.SaveChangesAsync();
                    }
                }
                else
                {
                    behavior.BehaviorName = name;
                    behavior.SceneCategory = GetTypeNo(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? $"({behavior.SceneCategory})");
                    behavior.BehaviorTag = ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "";
                    behavior.Description = description;
                    columnIndex += 2;
                    behavior.RuleKeyword = CheckString(ExcelHelper.GenerateCell(row, ++columnIndex).StringCellValue ?? "");
                    await BehaviorRepository.UpdateAsync(behavior);
                }
                //role
                columnIndex = 12;
                var roles = ExcelHelper.GenerateCell(row, columnIndex).StringCellValue ?? "";
                // Role links are only reconciled when the roles cell has text; an empty cell
                // leaves existing role links as they are.
                if (roles.IsNotEmpty())
                {
                    await SaveBehaviorRoles(behavior.Id, roles);
                }
                //sceneBehavior
                columnIndex = 14;
                // Unknown or empty evaluation type names become 0.
                int type = GetEvalType(ExcelHelper.GenerateCell(row, columnIndex).StringCellValue ?? "");
                columnIndex++;
                decimal? weight = null;
                // A numeric cell gives its value directly. For a text cell the read throws, and
                // the catch accepts only integer text, so "12.5" as text gives no weight. Without
                // a weight the scene–behavior link is neither written nor changed.
                try
                {
                    weight = (decimal)ExcelHelper.GenerateCell(row, columnIndex).NumericCellValue;
                }
                catch
                {
                    if (int.TryParse(ExcelHelper.GenerateCell(row, columnIndex).StringCellValue, out int i))
                        weight = i;
                }
                if (weight.HasValue)
                {
                    await SaveSceneBehavior(sceneNo, behavior.Id, type, weight.Value);
                }
                return behavior.Id;
            }
            catch (Exception e)
            {
                LogHelper.LogError(this, e);
                throw new UserFriendlyException($"[{ExcelHelper.ConvertColumnName(columnIndex - 1)}{row.RowNum + 1}]内容出错，请检查后再试。");
            }
        }

        private async Task SaveBehaviorRoles(string behaviorNo, string roleNos)
        {
            // Each comma piece such as "Leader(R1)" is reduced to "R1" and inserted if absent.
            // Stored role numbers not mentioned in the cell are deleted afterwards, so stored
            // R1,R3 against "Leader(R1),Medic(R2)" adds R2 and removes R3.
            roleNos = roleNos.Replace("，", ",");
            var oldNos = await BrrRepository.GetAll().Where(a => a.BehaviorNo == behaviorNo).Select(a => a.RoleNo).ToListAsync();
            var types = roleNos.Split(',').ToList();
            foreach (var type in types)
            {
                var no = GetTypeNo(type);
                await SaveBehaviorRole(behaviorNo, no);
                if (oldNos.Contains(no))
                {
                    oldNos.Remove(no);
                }
            }
            if (oldNos.Any())
            {
                await BrrRepository.DeleteAsync(a => a.BehaviorNo == behaviorNo && oldNos.Contains(a.RoleNo));
            }
        }

        private async Task SaveBehaviorRole(string behaviorNo, string roleNo)
        {
            // Looked up by both numbers, so the update branch reassigns RoleNo to the value it
            // already matched on.
            var entity = await BrrRepository.FirstOrDefaultAsync(a => a.BehaviorNo == behaviorNo && a.RoleNo == roleNo);
            if (entity == null)
            {
                entity = new BehaviorRelateRoleInfo() { BehaviorNo = behaviorNo, RoleNo = roleNo };
                await BrrRepository.InsertAsync(entity);
            }
            else
            {
                entity.RoleNo = roleNo;
                await BrrRepository.UpdateAsync(entity);
            }
        }

        private async Task SaveSceneBehavior(string sceneNo, string behaviorNo, int behaviorEvalType,decimal behaviorWeight)
        {
            // Insert or update keyed on the scene and behavior pair; only evaluation type and
            // weight change on an existing row.
            var entity = await SbRepository.FirstOrDefaultAsync(a => a.SceneNo == sceneNo && a.BehaviorNo == behaviorNo);
            if (entity == null)
            {
                await SbRepository.InsertAsync(new SceneBehaviorInfo { BehaviorNo = behaviorNo, SceneNo = sceneNo,BehaviorEvalType = behaviorEvalType,BehaviorWeight = behaviorWeight });
            }
            else
            {
                entity.BehaviorEvalType = behaviorEvalType;
                entity.BehaviorWeight = behaviorWeight;
                await SbRepository.UpdateAsync(entity);
            }
        }

        private string CheckString(string str)
        {
            // Maps full-width punctuation to ASCII, for example "a：1，【x】" becomes "a:1,[x]".
            return
                str.Replace("，", ",")
                    .Replace("：", ":")
                    .Replace("【", "[")
                    .Replace("】", "]");
        }

        string GetTypeNo(string type)
        {
            // The patterns are regex-escaped parentheses; this is the inverse of the
            // "Name\r\n(No)" format that export and the dropdowns write.
            return StringHelper.SubstringSingle(type, @"\(", @"\)");
        }

        int GetEvalType(string type)
        {
            // Enum.TryParse here is case-sensitive and also accepts numeric strings, so "1" maps
            // to that enum value.
            if (Enum.TryParse(type, out BehaviorScoreType behaviorScoreType))
                return EnumHelper.ToInt(behaviorScoreType);
            return 0;
        }

        [AbpAuthorize]
        [AuditLog("导出情景模板")]
        public async Task<string> ExportTemplate()
        {
            // Starts from the blank template, adds the marker and dropdowns, and saves it under a
            // fixed name. A non-empty result from SaveWorkBook makes the method return null;
            // otherwise it returns a site-relative path.
            var path = AppDomain.CurrentDomain.BaseDirectory + "Resources/Template/Scene.xlsx";
            var work = ExcelHelper.CreateWorkBook07(path);
            var sheet = work.GetSheet("Scene");
            await InitExcel(sheet,work);
            var filepath = $"Download/Excel/Scene";
            var name = $"SceneTemplate.xlsx";
            var saveres = ExcelHelper.SaveWorkBook(work, AppDomain.CurrentDomain.BaseDirectory + filepath, name);
            if (!StringHelper.IsEmpty(saveres))
                return null;
            return '/' + filepath + '/' + name;
        }

        [AbpAuthorize]
        [AuditLog("导出情景")]
        public async Task<string> Export(IwbPagedRequestDto input)
        {
            // Uses the same filters as GetAll but without paging, ordered by Id so repeated
            // exports list scenes in the same order.
            var query = CreateFilteredQuery(input);
            query = query.OrderBy(a => a.Id);
            var scenes = await AsyncQueryableExecuter.ToListAsync(query);
            if (scenes.Count <= 0)
            {
                CheckErrors("没有可导出的数据，请重置搜索条件！");
                return "";
            }
            var path = AppDomain.CurrentDomain.BaseDirectory + "Resources/Template/Scene.xlsx";
            var work = ExcelHelper.CreateWorkBook07(path);
            var sheet = work.GetSheet("Scene");
            // Rows are inserted so that each scene has one row. ExportScene inserts more rows when
            // a scene has several behaviors, and index is passed by ref so the next scene starts
            // below them.
            int index = 3;
            int appendRow = scenes.Count;
            if (appendRow > 1)
                ExcelHelper.InsertRows(sheet, index, appendRow - 1);
            foreach (var scene in scenes)
            {
                ExportScene(sheet, scene, ref index);
            }
            await InitExcel(sheet, work);
            var filepath = $"Download/Excel/Scene";
            var name = $"Scene-{DateTime.Now:yyMMddHHmmss}.xlsx";
            var saveres = ExcelHelper.SaveWorkBook(work, AppDomain.CurrentDomain.BaseDirectory + filepath, name);
            if (!StringHelper.IsEmpty(saveres))
                return null;
            return '/' + filepath + '/' + name;
        }

        public ISheet ExportScene(ISheet sheet,SceneInfo scene, ref int rowIndex)
        {
            int columnIndex = 1;
            // Scene values go in columns 1 to 6, the layout SaveScene reads, and columnIndex ends
            // at 6.
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), scene.Id?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), scene.Name ?? "");
            columnIndex++;
            // Written as "Name\r\n(No)" so that GetTypeNo on import recovers the category number.
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), scene.SceneCategoryName + "\r\n(" + scene.SceneCategory+")");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), scene.SceneTag ?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), scene.Description ?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), scene.Variable ?? "");
            var behaviors = SbRepository.GetAllIncluding(a => a.BehaviorInfo).Where(a => a.SceneNo == scene.Id).ToList();
            var sbCount = behaviors.Count;
            // A scene with k behaviors gets k-1 extra rows, and columns 1 to 6 are merged across
            // all k. Example: 3 behaviors at row 5 merge rows 5 to 7, and the next scene starts at
            // row 8.
            if (sbCount > 1)
            {
                ExcelHelper.InsertRows(sheet, rowIndex, sbCount - 1);
                for (int i = 1; i <= columnIndex; i++)
                {
                    var region = ExcelHelper.GetCellRegion(rowIndex, rowIndex + sbCount - 1, i, i);
                    sheet.AddMergedRegion(region);
                }
            }
            if (sbCount > 0)
            {
                foreach (var behavior in behaviors)
                {
                    sheet = ExportBehavior(sheet, behavior, columnIndex, ref rowIndex);
                    rowIndex = rowIndex + 1;
                }
            }
            else
            {
                // A scene without behaviors still takes one row.
                rowIndex = rowIndex + 1;
            }
            return sheet;
        }

        public ISheet ExportBehavior(ISheet sheet, SceneBehaviorInfo sb, int columnIndex, ref int rowIndex)
        {
            // Receives columnIndex 6 and fills columns 7 to 15, mirroring SaveBehavior. Roles are
            // written as "Name(No)" joined by commas, and the evaluation type as its enum name, so
            // a re-import parses them back.
            var behavior = sb.BehaviorInfo;
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), behavior?.Id ?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), behavior?.BehaviorName ?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), behavior?.SceneCategoryName + "\r\n(" + behavior?.SceneCategory + ")");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), behavior?.BehaviorTag ?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), behavior?.Description ?? "");
            columnIndex++;
            // Role links are loaded with their role records attached, and each becomes
            // "RoleName(RoleNo)".
            var roles = BrrRepository.GetAllIncluding(a => a.RoleInfo).Where(a => a.BehaviorNo == behavior.Id)
                .Select(a => a.RoleInfo.RoleName + "(" + a.RoleNo + ")").ToArray();
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), roles.Length != 0 ? string.Join(",", roles) : "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), behavior?.RuleKeyword ?? "");
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), Enum.GetName(typeof(BehaviorScoreType), sb.BehaviorEvalType));
            columnIndex++;
            ExcelHelper.SetValue(ExcelHelper.GenerateCell(sheet, rowIndex, columnIndex), sb.BehaviorWeight);
            return sheet;
        }

        private async Task InitExcel(ISheet sheet, NPOI.XSSF.UserModel.XSSFWorkbook work)
        {
            // Writes the marker that Import compares against Password.
            ExcelHelper.GenerateCell(sheet, 1, 27).SetCellValue(Password);
            // List data goes on a hidden sheet named by time of day, so dropdown source values
            // stay out of view on the data sheet.
            var tempSheet = work.CreateSheet($"DATA{DateTime.Now:HHmmssff}");
            work.SetSheetHidden(work.GetSheetIndex(tempSheet.SheetName), true);
            string[] categorys = await GetCategoryNames();
            var ddl = await GetCategoryRoles(categorys);
            int index = 0;
            ExcelHelper.BuildListData(tempSheet, ddl, ref index);
            // Category dropdowns cover rows 3 to 65536 in column 3 (scene) and column 9
            // (behavior), both fed from the same list.
            var region = ExcelHelper.GetCellRegion(3, 65536, 3, 3);
            var eRegion = ExcelHelper.GetCellRegion(3, 65536, 9, 9);
            var categoryValidation = ExcelHelper.CreateValidationConstraint(sheet, ddl.Name);
            ExcelHelper.SetCellDropdownList07(sheet, categoryValidation, region, "请选择情景的场景类别...", "情景场景类别");
            ExcelHelper.SetCellDropdownList07(sheet, categoryValidation, eRegion, "请选择行为的场景类别...", "行为场景类别");
            var roleRegion = ExcelHelper.GetCellRegion(3, 65536, 12, 12);
            // The role dropdown in column 12 reads the cell three columns to its left, the
            // behavior category in column 9. MID then takes the text between the parentheses, so
            // "Fire\r\n(C01)" yields "C01", which names that category's role sublist.
            var rule = $"INDIRECT(ADDRESS(ROW(),COLUMN()-3))";
            var cpFormula = $@"MID({rule}, FIND(""("", {rule}) + 1, FIND("")"",{rule}) - FIND(""("", {rule}) - 1)";
            var roleValidation = ExcelHelper.CreateLinkValidationConstraint(sheet, cpFormula);
            ExcelHelper.SetCellDropdownList07(sheet, roleValidation, roleRegion, "请在下拉框里选择行为的处理角色... \r\n(需要先选择行为的场景类别)", "行为角色");
            //行为类型
            ExcelHelper.SetCellDropdownList07(sheet, 14, 14, Enum.GetNames(typeof(BehaviorScoreType)),
                    "请选择情景行为类型... \r\nNormal：正向行为(加分) \r\nNegative：负向行为(减分)  \r\nImportantNegative：关键性负向行为（0分）", 2, "情景行为类型");
        }

        /// <summary>
        /// Only categories that have a parent are offered, ordered by CategoryPath, each formatted
        /// as "Name\r\n(Id)".
        /// </summary>
        private async Task<string[]> GetCategoryNames()
        {
            var array = new List<string>();
            var categories = await ScRepository.GetAll().Where(a => a.ParentNo != null).OrderBy(a => a.CategoryPath)
                .Select(a => new WeBase.SceneCategory.Dto.SceneCategoryDto
                {
                    CategoryName = a.CategoryName,
                    Id = a.Id
                }).ToListAsync();
            foreach (var category in categories)
            {
                array.Add($"{category.CategoryName}\r\n({category.Id})");
            }
            return array.ToArray();
        }

        private async Task<DropdownListData> GetCategoryRoles(string[] categoryNames)
        {
            // Builds one sublist per category, named by the category number taken from its display
            // text, with entries "RoleName(RoleNo)" that SaveBehaviorRoles can reduce back to
            // RoleNo.
            var data = new DropdownListData("CategoryRoles");
            foreach (var codeName in categoryNames)
            {
                var cData = new DropdownListData(GetTypeNo(codeName), codeName);
                var no = GetTypeNo(codeName);
                var roles = (await RcRepository.GetAllIncluding(a => a.RoleInfo).Where(a => a.CategoryNo == no).ToListAsync()).Select(a => new { a.RoleNo, a.RoleName }).ToList();
                foreach (var role in roles)
                {
                    cData.AddList(new DropdownListData(role.RoleNo, role.RoleName + '(' + role.RoleNo + ')'));
                }
                data.AddList(cData);
            }
            return data;
        }

    }
}
