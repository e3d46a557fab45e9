/*
 * Environment resource contract: async CRUD keyed by string, plus lookups that return the
 * EnvironResourceInfo entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.EnvironResource.Dto;

namespace WePlatform.WeLib.EnvironResource
{
    /// <summary>
    /// Three lookups reach the same entity: by an Id inside EntityDto&lt;string&gt;, by a plain Id
    /// string, or by code; they return the entity type, not EnvironResourceDto.
    /// </summary>
    public interface IEnvironResourceAppService : ICalrivexZeroAsyncCrudAppService<EnvironResourceDto, string, IwbPagedRequestDto,
        EnvironResourceCreateDto, EnvironResourceUpdateDto>
    {
        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<EnvironResourceInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<EnvironResourceInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<EnvironResourceInfo> GetEntityByNo(string no);
    }
}
