/*
 * Behavior role contract: async CRUD keyed by string, plus lookups that return the
 * BehaviorRoleInfo entity by EntityDto, by Id or by code, and a separate role delete.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeBase.BehaviorRole.Dto;

namespace WePlatform.WeBase.BehaviorRole
{
    /// <summary>
    /// DeleteRole takes an int relateNo along with the string Id, so callers must supply both
    /// values.
    /// </summary>
    public interface IBehaviorRoleAppService : ICalrivexZeroAsyncCrudAppService<BehaviorRoleDto, string, IwbPagedRequestDto,
        BehaviorRoleCreateDto, BehaviorRoleUpdateDto>
    {
        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<BehaviorRoleInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<BehaviorRoleInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<BehaviorRoleInfo> GetEntityByNo(string no);

        /// <summary>
        /// 删除角色
        /// </summary>
        Task DeleteRole(string id , int relateNo);



    }
}
