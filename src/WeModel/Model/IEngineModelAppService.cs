/*
 * Declares the engine model service contract: the inherited async CRUD operations over
 * EngineModelDto with a string key, plus three lookups returning the EngineModelInfo entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;

using WePlatform.WeModel.Model.Dto;

namespace WePlatform.WeModel.Model
{
    public interface IEngineModelAppService : ICalrivexZeroAsyncCrudAppService<EngineModelDto, string, IwbPagedRequestDto,
        EngineModelCreateDto,EngineModelUpdateDto>
    {
   
            /// <summary>
            /// The lookups take a key wrapper, an id or a number.
            /// </summary>
            Task<EngineModelInfo> GetEntity(EntityDto<string> input);

            Task<EngineModelInfo> GetEntityById(string id);

            Task<EngineModelInfo> GetEntityByNo(string no);
    }
}
