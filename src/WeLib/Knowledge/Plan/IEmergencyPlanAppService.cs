/*
 * Emergency plan contract: async CRUD keyed by string, plus tree loading, management of plan
 * content items and lookups of the EmergencyPlanInfo entity. GetChildPlan returns JsTreeDto nodes
 * for the node named in its input, so a plan tree is loaded one node at a time.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Knowledge.Plan.Dto;

namespace WePlatform.WeLib.Knowledge.Plan
{
    /// <summary>
    /// Content items are deleted and toggled through a plain EntityDto, whose Id is an int, while
    /// plans themselves are keyed by string; content is read through a QueryContentDto filter.
    /// </summary>
    public interface IEmergencyPlanAppService : ICalrivexZeroAsyncCrudAppService<EmergencyPlanDto, string, IwbPagedRequestDto,
        EmergencyPlanCreateDto, EmergencyPlanUpdateDto>
    {
        /// <summary>
        /// 获取应急预案子节点
        /// </summary>
        Task<List<JsTreeDto>> GetChildPlan(EntityDto<string> input);

        /// <summary>
        /// 获取预案内容
        /// </summary>
        Task<List<PlanContentDto>> GetPlanContent(QueryContentDto input);

        /// <summary>
        /// 修改预案内容
        /// </summary>
        Task UpdatePlanContent(PlanContentDto input);

        /// <summary>
        /// 删除预案内容
        /// </summary>
        Task DeletePlanContent(EntityDto input);

        /// <summary>
        /// 启用/禁用预案内容
        /// </summary>
        Task SetUse(EntityDto input);

        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<EmergencyPlanInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<EmergencyPlanInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<EmergencyPlanInfo> GetEntityByNo(string no);
    }
}
