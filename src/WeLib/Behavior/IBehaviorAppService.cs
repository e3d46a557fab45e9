/*
 * Behavior contract: async CRUD keyed by string, plus lookups of a behavior's role codes and
 * knowledge codes, and of the BehaviorInfo entity by EntityDto, Id or code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Behavior.Dto;

namespace WePlatform.WeLib.Behavior
{
    /// <summary>
    /// GetRoleNos and GetKnowledgeNos take the behavior code and return plain code lists, not DTOs,
    /// so callers resolve each code on their own.
    /// </summary>
    public interface IBehaviorAppService : ICalrivexZeroAsyncCrudAppService<BehaviorDto, string, IwbPagedRequestDto,
        BehaviorCreateDto, BehaviorUpdateDto>
    {
        /// <summary>
        /// 获取行为动作角色信息
        /// </summary>
        Task<List<string>> GetRoleNos(string no);

        /// <summary>
        /// 获取行为动作知识条目
        /// </summary>
        Task<List<string>> GetKnowledgeNos(string no);

        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<BehaviorInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<BehaviorInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<BehaviorInfo> GetEntityByNo(string no);
    }
}
