/*
 * Imports a question list (title, initial fault text, and scenes with question, section, correct
 * answer and score) into a scenario package, and reads one back. Export either creates a new
 * PackageInfo or loads a stored one. PackageFrom then builds or reloads a package tree of one
 * round, one block and one scene flow. FlowFrom, SceneFrom, SaveScene and SaveBehavior write the
 * scene, behaviour and scene–behaviour link rows while that tree is built, before the package and
 * its XML row are stored. QueryByNo rebuilds the model from the stored XML and turns each scene
 * back into a question with its answer and score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Abp.Auditing;
using Abp.Domain.Repositories;
using Abp.Application.Services.Dto;
using Abp.Runtime.Caching;
using Abp.UI;
using IwbZero.ToolCommon.LogHelpers;
using IwbZero.ToolCommon.StringModel;
using WePlatform.DataCenter.SjPackage.Dto;
using WePlatform.Configuration;
using WePlatform.WeLib;
using WePlatform.WeLib.Package;
using WePlatform.WeLib.Scene;
using WeEngine.CommonDto.WeInfo;
using WeEngine.ComponentInfo;
using WeEngine.ModelInfo;

namespace WePlatform.DataCenter.SjPackage
{
    /// <summary>
    /// ABP's attribute turns auditing off for every method of this service.
    /// </summary>
    [DisableAuditing]
    public class SjPackageAppService : DataCenterAppServiceBase, ISjPackageAppService
    {
        /// <summary>
        /// Dependencies are held in get-only properties; CacheManager is not declared in this
        /// class, so the assignment sets a member of the base class.
        /// </summary>
        public SjPackageAppService(

            IRepository<PackageXmlInfo> xmlRepository,
            IRepository<PackageInfo, string> packageRepository,
            PackageAppService packageApp,
            ICacheManager cacheManager,
            IRepository<SceneFlowInfo, string> flowRepository,
            IRepository<SceneInfo, string> sceneRepository,
            IRepository<BehaviorInfo, string> behaviorRepository,
            IRepository<SceneBehaviorInfo> sbRepository

            ) : base()
        {
            XmlRepository = xmlRepository;
            PackageRepository = packageRepository;
            PackageApp = packageApp;
            FlowRepository = flowRepository;
            SceneRepository = sceneRepository;
            BehaviorRepository = behaviorRepository;
            SbRepository = sbRepository;

            CacheManager = cacheManager;
        }

        protected IRepository<PackageXmlInfo> XmlRepository { get; }
        protected IRepository<PackageInfo, string> PackageRepository { get; }
        protected IRepository<SceneFlowInfo, string> FlowRepository { get; }
        protected IRepository<SceneInfo, string> SceneRepository { get; }
        protected IRepository<BehaviorInfo, string> BehaviorRepository { get; }
        protected IRepository<SceneBehaviorInfo> SbRepository { get; }
        protected PackageAppService PackageApp { get; }

        /// <summary>
        /// Returns the package id, or an empty string when PackageNo names no stored package. An
        /// empty PackageNo means create: a new record id, the given category or the default one,
        /// fixed engine and evaluation model numbers, and an empty ContentInfo so PackageFrom
        /// builds a fresh tree.
        /// </summary>
        public async Task<string> Export(SjExportPackage input)
        {
            PackageInfo package;
            if (input.PackageNo.IsEmpty())
            {
                package = new PackageInfo
                {
                    Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.ProjectPackage),
                    PackageName = input.Title,
                    SceneCategory = input.CategoryNo.IsEmpty() ? IwbConsts.SjShaPanCategoryNo : input.CategoryNo,
                    Description = input.InitFaultInfo,
                    EngineModelNo = IwbConsts.NonEvolutionEngineModelNo,
                    EvalModelNo = IwbConsts.EvalModelNo,
                    PackageState = (int)PackageStateType.WeUpdateState,
                    Remark = "示例沙盘演练系统导入",
                    AssessAuto = true,
                    AssessRoleNames = "",
                    AssessRoleNos = "",
                    ContentInfo = ""
                };

            }
            else
            {
                package = await PackageRepository.FirstOrDefaultAsync(a => a.Id == input.PackageNo);
            }


            // Only the update path can reach this, since the create path always assigns a new
            // object.
            if (package == null)
            {
                LogHelper.LogError(this, "未查到方案包！[" + input.PackageNo + "]");
                return "";
            }
            // PackageFrom already writes flow, scene and behaviour rows, so those exist even
            // though the package row is written afterwards. ContentInfo is only computed when
            // empty, so a stored package keeps its saved tree outline.
            var pModel = await PackageFrom(input, package);
            package.ContentInfo = package.ContentInfo.IsEmpty() ? GetPackageContentInfo(pModel) : package.ContentInfo;

            // Package2Xml gets an empty component list rather than null.
            pModel.Components = pModel.Components ?? new List<EngineComponent>();
            var xmlDto = pModel.Package2Xml();
            xmlDto.PackageNo = package.Id;
            if (input.PackageNo.IsEmpty())
            {
                // A JSON round trip copies the DTO's fields into a new PackageXmlInfo entity by
                // matching property names.
                var packageXml = JsonObjectHelper.Str2Obj<PackageXmlInfo>(JsonObjectHelper.Obj2String(xmlDto));

                await XmlRepository.InsertAsync(packageXml);
                await PackageRepository.InsertAsync(package);
            }
            else
            {
                package.PackageName = input.Title;
                package.Description = input.InitFaultInfo;

                // On update only the name and description change; category, state and ContentInfo
                // stay as stored.
                await PackageRepository.UpdateAsync(package);

                // An existing package with no stored XML row gets one.
                var packageXml = await XmlRepository.FirstOrDefaultAsync(a => a.PackageNo == input.PackageNo) ?? new PackageXmlInfo { PackageNo = package.Id };
                // Every XML column is overwritten from the freshly built DTO, whether the row was
                // found or just created by the fallback above.
                packageXml.PackageXml = xmlDto.PackageXml;
                packageXml.FlowXml = xmlDto.FlowXml;
                packageXml.SceneXml = xmlDto.SceneXml;
                packageXml.BehaviorXml = xmlDto.BehaviorXml;
                packageXml.GuideXml = xmlDto.GuideXml;
                packageXml.EnvironResourceXml = xmlDto.EnvironResourceXml;
                packageXml.ComponentXml = xmlDto.ComponentXml;
                packageXml.AllRoles = xmlDto.AllRoles;

                // Covers both cases: the found row is updated and the fallback row is inserted.
                await XmlRepository.InsertOrUpdateAsync(packageXml);
            }

            return package.Id;
        }

        /// <summary>
        /// 查询一个方案
        /// </summary>
        /// <param name="input">方案包主键</param>
        /// <returns></returns>
        public async Task<SjExportPackage> Query(EntityDto<string> input)
        {
            // Delegates to QueryByNo with the entity id.
            return await QueryByNo(input.Id);
        }


        /// <summary>
        /// Returns null when either the package row or its XML row is missing, so a package saved
        /// without XML cannot be read back.
        /// </summary>
        public async Task<SjExportPackage> QueryByNo(string no)
        {
            var package = await PackageRepository.FirstOrDefaultAsync(a => a.Id == no);

            var xmlinfo = await XmlRepository.FirstOrDefaultAsync(a => a.PackageNo == no);
            if (package == null || xmlinfo == null)
            {
                return null;
            }
            var packageXmlDto = new WePackageXmlDto
            {
                PackageXml = xmlinfo.PackageXml,
                FlowXml = xmlinfo.FlowXml,
                SceneXml = xmlinfo.SceneXml,
                BehaviorXml = xmlinfo.BehaviorXml,
                GuideXml = xmlinfo.GuideXml,
                EnvironResourceXml = xmlinfo.EnvironResourceXml,
                ComponentXml = xmlinfo.ComponentXml,
                AllRoles = xmlinfo.AllRoles
            };
            // The model is rebuilt from the stored XML, not from the package's ContentInfo.
            var packageModel = new PackageModel().BuildPackageModelByXml(packageXmlDto);
            var bList = packageModel.AllBehaviorModels;
            var sList = packageModel.AllSceneModels;
            var scenes = new List<SjExportScene>();
            if (sList != null && sList.Any())
            {
                foreach (var scene in sList)
                {
                    // A scene pairs with the first behaviour whose id equals its whole BehaviorNos
                    // string. With no match, the answer is null and the score is 0.
                    var b = bList.FirstOrDefault(a => scene.BehaviorNos == a.Id);
                    // Question and Description both come from the scene's description. Export
                    // writes the full question there, while Name holds only the first 50
                    // characters.
                    scenes.Add(new SjExportScene
                    {
                        SceneNo = scene.Id,
                        Question = scene.Description,
                        Section = scene.SceneTag,
                        Description = scene.Description,
                        CorrectAnswer = b?.Description,
                        StandardTotalScore = b?.Weights ?? 0
                    });
                }

            }
            // SceneList is an empty list, not null, when the package has no scenes.
            return new SjExportPackage
            {
                PackageNo = package.Id,
                Title = package.PackageName,
                InitFaultInfo = package.Description,
                SceneList = scenes
            };
        }



        /// <summary>
        /// 转换EXCEL数据为PackageModel
        /// </summary>
        /// <param name="input"></param>
        /// <param name="package"></param>
        /// <returns></returns>
        private async Task<PackageModel> PackageFrom(SjExportPackage input, PackageInfo package)
        {


            // An empty ContentInfo means the package has no stored tree yet, which is always the
            // case on the create path of Export.
            if (package.ContentInfo.IsEmpty())
            {
                // The tree has a fixed shape, and each Path is its parent's Path plus "_" and its
                // own No. For example, flow id X gets the path "P_R1_SBF1_X".
                var pModel = new PackageModel
                {
                    Id = package.Id,
                    No = "P",
                    Name = package.PackageName,
                    SceneCategory = package.SceneCategory,
                    ParentPath = null,
                    Path = "P",
                    Children = new List<RoundModel>()
                };

                var roundModel = new RoundModel
                {
                    Id = "R1",
                    No = "R1",
                    Name = "第一轮",
                    RoundIndex = 1,
                    SceneCategory = package.SceneCategory,
                    Path = pModel.Path + "_R1",
                    ParentPath = pModel.Path,
                    Children = new List<BlockModel>()
                };
                var bModel = new BlockModel
                {
                    Id = "SBF1",
                    No = "SBF1",
                    Name = "题库",
                    SceneCategory = package.SceneCategory,
                    Path = roundModel.Path + "_SBF1",
                    ParentPath = roundModel.Path,
                    Children = new List<SceneFlowModel>()

                };

                //根据Excel转为场景流程

                var flowNo = await AppGuidManager.GetNextRecordIdAsync(DataLibType.SceneFlow);
                // The flow takes a fresh record id as both Id and No, and its name embeds the
                // input title.
                var flow = new SceneFlowModel
                {
                    Id = flowNo,
                    No = flowNo,
                    Name = "题库_沙盘演练（" + input.Title + "）",
                    SceneCategory = package.SceneCategory,
                    Path = bModel.Path + "_" + flowNo,
                    ParentPath = bModel.Path,
                    Children = new List<FlowModel>()
                };


                // FlowFrom saves every scene and behaviour and adds them under this flow before
                // the flow row is written.
                flow = await FlowFrom(input.SceneList, flow);


                // The block, round and package links are added only after the flow is filled in,
                // giving one round with one block that holds this one flow.
                bModel.Children.Add(flow);
                roundModel.Children.Add(bModel);
                pModel.Children.Add(roundModel);

                //将SceneFlow保存到表里面去。
                var sceneFlow = new SceneFlowInfo
                {
                    Id = flowNo,
                    FlowName = flow.Name,
                    SceneCategory = package.SceneCategory,
                    ContentInfo = GetFlowContentInfo(flow),
                    ComponentInfo = "",
                    SceneFlowState = (int)SceneFlowStateType.WeModelState,
                    Variable = ""
                };
                // The flow row stores only the outline from GetFlowContentInfo, not the scenes
                // themselves.
                await FlowRepository.InsertAsync(sceneFlow);
                return pModel;
            }
            else
            {
                // For a stored package, the first round's first block is read, and its FlowNos
                // names the flow. GetPackageContentInfo comma-joins flow ids there, so a lookup by
                // Id matches only when the block holds a single flow, which is the shape built
                // above.
                var pModel = JsonObjectHelper.Str2Obj<PackageModel>(package.ContentInfo);
                var block = pModel?.Children?.FirstOrDefault()?.Children?.FirstOrDefault();
                var flowNo = block?.FlowNos;
                // When no flow is found, the deserialized tree is returned unchanged and no scene
                // rows are written.
                var sf = await FlowRepository.FirstOrDefaultAsync(a => a.Id == flowNo);
                if (sf != null)
                {
                    // The stored flow outline is deserialized, and FlowFrom adds a new FN1 node
                    // holding the imported scenes.
                    var flow = JsonObjectHelper.Str2Obj<SceneFlowModel>(sf.ContentInfo);
                    flow = await FlowFrom(input.SceneList, flow);
                    sf.FlowName = "题库_沙盘演练（" + input.Title + "）";
                    sf.ContentInfo = GetFlowContentInfo(flow);
                    await FlowRepository.UpdateAsync(sf);
                    // The block's children are replaced so that Package2Xml in Export sees the
                    // rebuilt flow.
                    block.Children = new List<SceneFlowModel> { flow };
                }
                return pModel;
            }
        }

        /// <summary>
        /// 转换EXCEL数据为场景流
        /// </summary>
        /// <param name="scenes"></param>
        /// <param name="flow"></param>
        /// <returns></returns>
        private async Task<SceneFlowModel> FlowFrom(List<SjExportScene> scenes, SceneFlowModel flow)
        {
            // An empty scene list leaves the flow without a node, and GetFlowContentInfo then
            // returns "".
            if (scenes.Any())
            {
                // All scenes go under one node, FN1, whose path extends the flow's path.
                var flowNode = new FlowModel
                {
                    Id = "FN1",
                    No = "FN1",
                    SceneCategory = flow.SceneCategory,
                    Name = flow.Name,
                    Path = flow.Path + "_FN1",
                    ParentPath = flow.Path,
                    Children = new List<FlowModel>(),
                    SceneInfos = new List<SceneModel>()
                };
                // The counter is 1-based: the third scene becomes SN3, with a path ending
                // "_FN1_SN3".
                int i = 0;
                foreach (var scene in scenes)
                {
                    i++;
                    var modelScene = await SceneFrom(i, scene, flowNode, flow);
                    flowNode.SceneInfos.Add(modelScene);
                }
                // If the flow's Children list is null, the filled node is silently not attached.
                flow.Children?.Add(flowNode);
            }
            return flow;
        }
        /// <summary>
        /// 转换excel转换为Scene
        /// </summary>
        /// <param name="index"></param>
        /// <param name="scene"></param>
        /// <param name="flowNode"></param>
        /// <param name="flow"></param>
        /// <returns></returns>
        private async Task<SceneModel> SceneFrom(int index, SjExportScene scene, FlowModel flowNode, SceneFlowModel flow)
        {
            // Id comes from SceneNo when one is given, otherwise SN{index}; No is always
            // SN{index}. Name keeps at most 50 characters, so an 80-character question is cut to
            // its first 50, while _description keeps the full text.
            var sModel = new SceneModel
            {
                Id = scene.SceneNo.IsEmpty() ? $"SN{index}" : scene.SceneNo,
                No = $"SN{index}",
                SceneCategory = flow.SceneCategory,
                Name = scene.Question.Length > 50 ? scene.Question.Substring(0, 50) : scene.Question,
                SceneTag = scene.Section,
                SceneType = (int)SceneType.DisPlay,
                _description = scene.Question,
                Path = $"{flowNode.Path}_SN{index}",
                ParentPath = flowNode.Path,
                Children = new List<BehaviorModel>()
            };
            // An empty answer falls back to the question text. This changes the caller's
            // SjExportScene object.
            if (scene.CorrectAnswer.IsEmpty())
            {
                scene.CorrectAnswer = scene.Question;
            }
            // Each scene gets exactly one behaviour, BN1, whose weight is the question's score and
            // whose name is the answer cut to 50 characters.
            var bModel = new BehaviorModel
            {
                Id = "BN1",
                No = "BN1",
                SceneCategory = flow.SceneCategory,
                Name = scene.CorrectAnswer.Length > 50 ? scene.CorrectAnswer.Substring(0, 50) : scene.CorrectAnswer,
                Description = scene.CorrectAnswer,
                Weights = scene.StandardTotalScore,
                Path = sModel.Path + "_BN1",
                ParentPath = sModel.Path
            };
            sModel.Children.Add(bModel);
            // The stored row's id replaces the model id, so the XML built later refers to the row
            // actually saved, which may be an older scene matched by name.
            var sceneEntity = await SaveScene(sModel);
            sModel.Id = sceneEntity.Id;
            return sModel;
        }

        /// <summary>
        /// 保存场景
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private async Task<SceneInfo> SaveScene(SceneModel s)
        {
            // Matches by id, or by a stored scene of the same name.
            var sceneEntity = await SceneRepository.FirstOrDefaultAsync(a => a.Id == s.Id || a.Name == s.Name);
            // A new scene gets a fresh record id; the model's SN-style id is not reused.
            if (sceneEntity == null)
            {
                sceneEntity = new SceneInfo
                {
                    Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.Scene),
                    Name = s.Name,
                    Description = s.Description,
                    SceneCategory = s.SceneCategory,
                    SceneTag = s.SceneTag,
                    SceneType = s.SceneType,
                    Remark = "示例EXCEL导入"
                };
                await SceneRepository.InsertAndGetIdAsync(sceneEntity);
            }
            else
            {
                // Only name, description and tag are refreshed; category and scene type keep their
                // stored values.
                sceneEntity.Name = s.Name;
                sceneEntity.Description = s.Description;
                sceneEntity.SceneTag = s.SceneTag;
                await SceneRepository.UpdateAsync(sceneEntity);
            }
            // Behaviours are saved after the scene so that links use the stored scene id, and each
            // model behaviour takes its stored id.
            foreach (var b in s.Children)
            {
                var bEntity = await SaveBehavior(b, sceneEntity.Id);
                b.Id = bEntity.Id;
            }
            return sceneEntity;
        }

        /// <summary>
        /// 保存标准行为
        /// </summary>
        /// <param name="b"></param>
        /// <param name="sceneNo"></param>
        /// <returns></returns>
        private async Task<BehaviorInfo> SaveBehavior(BehaviorModel b, string sceneNo)
        {

            // Uses the same id-or-name match as the scene lookup. A behaviour stored under another
            // scene can be picked up here; it is then linked to this scene as well.
            var behaviorEntity = await BehaviorRepository.FirstOrDefaultAsync(a =>
              a.Id == b.Id || a.BehaviorName == b.Name);

            // A new behaviour is inserted and then linked to the scene with the question's weight.
            if (behaviorEntity == null)
            {
                behaviorEntity = new BehaviorInfo
                {
                    Id = await AppGuidManager.GetNextRecordIdAsync(DataLibType.Behavior),
                    BehaviorName = b.Name,
                    SceneCategory = b.SceneCategory,
                    Description = b.Description,
                    RoleLogicType = 0,
                    BehaviorTag = ""
                };
                await BehaviorRepository.InsertAndGetIdAsync(behaviorEntity);
                await LinkToScene();
            }
            else
            {
                // A behaviour's name comes from the answer, which falls back to the question, so
                // it is empty only when both are empty. In that case the match is left unchanged
                // with no link or weight update.
                if (b.Name.IsNotEmpty())
                {
                    behaviorEntity.BehaviorName = b.Name;
                    behaviorEntity.Description = b.Description;
                    // A behaviour found by name may have no link to this scene yet; the link is made then.
                    var sceneBehavior = await SbRepository.FirstOrDefaultAsync(a => a.SceneNo == sceneNo && a.BehaviorNo == behaviorEntity.Id);
                    // An existing link only has its weight updated; otherwise a new link is
                    // inserted.
                    if (sceneBehavior != null)
                    {
                        sceneBehavior.BehaviorWeight = b.Weights;
                        await SbRepository.UpdateAsync(sceneBehavior);
                    }
                    else
                    {
                        await LinkToScene();
                    }
                }
            }

            return behaviorEntity;

            // The local function captures behaviorEntity and b, so both branches link the entity
            // chosen above with the model's weight.
            Task LinkToScene() => SbRepository.InsertAsync(new SceneBehaviorInfo
            {
                BehaviorNo = behaviorEntity.Id,
                SceneNo = sceneNo,
                BehaviorEvalType = (int)EvalType.System,
                BehaviorWeight = b.Weights
            });
        }

        /// <summary>
        /// 转换方案包的ContentInfo
        /// </summary>
        /// <param name="pModel"></param>
        /// <returns></returns>
        private string GetPackageContentInfo(PackageModel pModel)
        {
            // Builds a trimmed copy of the tree that keeps ids, names and paths but drops scenes.
            // Round score, control rate and scene count are set to 0, and the package-level
            // category is not copied.
            var p = new PackageModel
            {
                Id = pModel.Id,
                No = pModel.No,
                Name = pModel.Name,
                Path = "P",
                ParentPath = "",
                Children = new List<RoundModel>()
            };
            if (pModel.Children != null)
            {

                foreach (var r in pModel.Children)
                {
                    var round = new RoundModel
                    {
                        Id = r.Id,
                        No = r.No,
                        Name = r.Name,
                        Path = r.Path,
                        ParentPath = r.ParentPath,
                        RoundFullScore = 0,
                        ControlRate = 0,
                        SceneCount = 0,
                        RoundIndex = r.RoundIndex,
                        Children = new List<BlockModel>()
                    };
                    if (r.Children != null)
                    {
                        foreach (var b in r.Children)
                        {
                            // Each block keeps its flows only as comma-joined ids and names; two
                            // flows "F1" and "F2" give FlowNos "F1,F2". A null Children list gives
                            // an empty string.
                            round.Children.Add(new BlockModel
                            {
                                Id = b.Id,
                                No = b.No,
                                Name = b.Name,
                                Path = b.Path,
                                ParentPath = b.ParentPath,
                                FlowNos = string.Join(",", b.Children?.Select(a => a.Id).ToArray() ?? new string[0]),
                                FlowNames = string.Join(",", b.Children?.Select(a => a.Name).ToArray() ?? new string[0]),
                            });
                        }
                    }


                    p.Children.Add(round);
                }
            }


            // Serialized in camel case; PackageFrom reads this same text back through Str2Obj.
            return JsonObjectHelper.Obj2StringCamelCase(p);
        }
        /// <summary>
        /// 将流程转换为ContentInfo
        /// </summary>
        /// <param name="fModel"></param>
        /// <returns></returns>
        public string GetFlowContentInfo(SceneFlowModel fModel)
        {
            // Only the first flow node is kept, with its id, number, name and path. Its scenes and
            // child nodes are dropped, and a flow with no nodes yields "".
            var f = fModel.Children.FirstOrDefault();
            if (f != null)
            {
                var flow = new FlowModel
                {
                    Id = f.Id,
                    No = f.No,
                    Name = f.Name,
                    Path = f.Path,
                    ParentPath = "",
                    Children = new List<FlowModel>()
                };
                return JsonObjectHelper.Obj2StringCamelCase(flow);
            }

            return "";
        }
    }
}
