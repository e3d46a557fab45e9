/*
 * Declares the engine component service contract: the inherited async CRUD operations over
 * EngineComponentDto with a string key and paged requests, plus lookups returning the
 * EngineComponentInfo entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;

using WePlatform.WeModel.Component.Dto;

namespace WePlatform.WeModel.Component
{
    public interface IEngineComponentAppService : ICalrivexZeroAsyncCrudAppService<EngineComponentDto, string, IwbPagedRequestDto,
        EngineComponentCreateDto,EngineComponentUpdateDto>
    {
        
    
 
            /// <summary>
            /// The lookups go by key wrapper, raw id or number.
            /// </summary>
            Task<EngineComponentInfo> GetEntity(EntityDto<string> input);

            Task<EngineComponentInfo> GetEntityById(string id);

            Task<EngineComponentInfo> GetEntityByNo(string no);
    }
}
