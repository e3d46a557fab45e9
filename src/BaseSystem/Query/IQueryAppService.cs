using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.BaseSystem.Users.Dto;
using WePlatform.WeLib.Knowledge.Plan.Dto;

namespace WePlatform.BaseSystem.Query
{
    /// <summary>
    /// Lookup queries for drop-downs and trees. Most lists come in pairs: a SelectListItem list for
    /// server-side MVC views and a string form for script-built menus. Methods taking a "no" filter
    /// by category code rather than by Id. Paged queries take IwbPagedRequestDto and return ABP
    /// PagedResultDto, so callers get the total count along with one page of items.
    /// GetChildSceneCategory returns JsTreeDto nodes for one parent, so a tree is loaded level by
    /// level. QuerySceneFlowByNo returns a single flow for a code rather than a page. The string
    /// and list forms of a pair should stay in step when the underlying query changes, or views and
    /// scripts will offer different choices.
    /// </summary>
    public interface IQueryAppService : IApplicationService
    {
        /// <summary>
        /// 根据模块的类型的模块下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetCategorySelectList();

        /// <summary>
        /// 根据模块的类型的生成的所有模块下拉菜单
        /// </summary>
        Task<string> GetCategorySelectStr();

        /// <summary>
        /// 获取角色的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetBehaviorRoleSelectList();

        /// <summary>
        /// 获取角色的下拉菜单
        /// </summary>
        Task<string> GetBehaviorRoleSelectStr();

        /// <summary>
        /// 根据模块No获取行为角色的菜单选项
        /// </summary>
        Task<string> GetBehaviorRoleSelectStrByCategory(string no);

        /// <summary>
        /// 获取行为动作的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetBehaviorSelectList();

        /// <summary>
        /// 获取行为动作的下拉菜单
        /// </summary>
        Task<string> GetBehaviorSelectStr();

        /// <summary>
        /// 根据模块No获取行为动作的菜单选项
        /// </summary>
        Task<string> GetBehaviorSelectStrByCategory(string no);

        /// <summary>
        /// 场景的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetSceneSelectList();

        /// <summary>
        /// 根据模块的List集合生成的所有场景下拉菜单
        /// </summary>
        Task<string> GetSceneSelectStr();

        /// <summary>
        /// 根据类型Id生成的所有场景下拉菜单
        /// </summary>
        Task<string> GetSceneSelectStrByCategory(string no);

        /// <summary>
        /// 前序场景的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetSceneFlowSelectList();

        /// <summary>
        /// 前序场景的下拉菜单
        /// </summary>
        Task<string> GetSceneFlowSelectStr();

        /// <summary>
        /// 根据类型Id生成的所有场景流程下拉菜单
        /// </summary>
        Task<string> GetSceneFlowSelectStrByCategory(string no);

        /// <summary>
        /// 行为规则的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetGuideSelectList();

        /// <summary>
        /// 根据模块的List集合生成的所有行为规则下拉菜单
        /// </summary>
        Task<string> GetGuideSelectStr();

        /// <summary>
        /// 根据行为规则的类型的菜单选项
        /// </summary>
        Task<string> GetGuideTypeSelectStr();

        /// <summary>
        /// 知识条目的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetKnowledgeSelectList();

        /// <summary>
        /// 根据模块知识分类的List集合生成的条目下拉菜单字符串
        /// </summary>
        Task<string> GetKnowledgeSelectStr();

        /// <summary>
        /// 根据按照应急预案分类生成Js树字符串
        /// </summary>
        Task<string> GetPlanTreeSelectStr();

        /// <summary>
        /// 部件的下拉菜单选项
        /// </summary>
        Task<List<SelectListItem>> GetComponentSelectList();

        /// <summary>
        /// 根据生成的部件菜单选项字符串
        /// </summary>
        Task<string> GetComponentSelectStr();

        /// <summary>
        /// 引擎的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetEngineSelectList();

        /// <summary>
        /// 根据生成的引擎菜单选项字符串
        /// </summary>
        Task<string> GetEngineSelectStr();

        /// <summary>
        /// 模型下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetModelSelectList();

        /// <summary>
        /// 根据生成的模式菜单选项字符串
        /// </summary>
        Task<string> GetModelSelectStr();

        /// <summary>
        /// 模型的类型菜单选项字符串
        /// </summary>
        Task<string> GetEngineModelTypeSelectStr();

        /// <summary>
        /// 评估模型的下拉菜单
        /// </summary>
        Task<string> GetEvalModelSelectStr();

        /// <summary>
        /// 评估指标的下拉菜单
        /// </summary>
        Task<string> GetEvalTargetSelectStr();

        /// <summary>
        /// 评估指标数据类型的下拉菜单
        /// </summary>
        Task<string> GetEvalTargetTypeSelectStr();

        /// <summary>
        /// 环境资源的下拉菜单
        /// </summary>
        Task<List<SelectListItem>> GetEnvironmentSelectList();

        /// <summary>
        /// 环境资源的下拉菜单
        /// </summary>
        Task<string> GetEnvironmentSelectStr();
        
        /// <summary>
        /// 环境资源类型的下拉菜单
        /// </summary>
        Task<string> GetResourceTypeStr();

        /// <summary>
        /// 获取用户列表
        /// </summary>
        Task<PagedResultDto<UserDto>> QueryUsers(IwbPagedRequestDto input);

        /// <summary>
        /// 获取场景列表
        /// </summary>
        Task<PagedResultDto<WeLib.Scene.Dto.SceneDto>> QueryScenes(IwbPagedRequestDto input);

        /// <summary>
        /// 查询行为规则
        /// </summary>
        Task<PagedResultDto<WeLib.Guide.Dto.GuideDto>> QueryGuides(IwbPagedRequestDto input);

        /// <summary>
        /// 普通查找场景流程
        /// </summary>
        Task<WeLib.SceneFlow.Dto.SceneFlowDto> QuerySceneFlowByNo(string no);

        /// <summary>
        /// 获取场景流程列表
        /// </summary>
        Task<PagedResultDto<WeLib.SceneFlow.Dto.SceneFlowDto>> QuerySceneFlows(IwbPagedRequestDto input);

        /// <summary>
        /// 获取场景分类的子节点
        /// </summary>
        Task<List<JsTreeDto>> GetChildSceneCategory(EntityDto<string> input);
    }
}
