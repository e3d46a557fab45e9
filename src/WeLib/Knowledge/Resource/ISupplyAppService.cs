/*
 * Emergency resource contract: async CRUD over EmergencyResourceDto keyed by string, plus lookups
 * that return EmergencyResourceInfo.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Knowledge.Resource.Dto;

namespace WePlatform.WeLib.Knowledge.Resource
{
    /// <summary>
    /// Lookups go by an Id inside EntityDto&lt;string&gt;, a plain Id string or a code, and return
    /// the entity type, not the DTO.
    /// </summary>
    public interface ISupplyAppService : ICalrivexZeroAsyncCrudAppService<EmergencyResourceDto, string, IwbPagedRequestDto,
        EmergencyResourceCreateDto, EmergencyResourceUpdateDto>
    {
        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<EmergencyResourceInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<EmergencyResourceInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<EmergencyResourceInfo> GetEntityByNo(string no);
    }
}
