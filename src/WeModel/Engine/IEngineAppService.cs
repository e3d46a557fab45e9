/*
 * Declares the engine service contract: the inherited async CRUD operations over EngineDto with a
 * string key and paged requests, plus three lookups returning the EngineInfo entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Component.Dto;
using WePlatform.WeModel.Engine.Dto;
using WePlatform.WeModel.Model.Dto;

namespace WePlatform.WeModel.Engine
{
    public interface IEngineAppService : ICalrivexZeroAsyncCrudAppService<EngineDto, string, IwbPagedRequestDto,
        EngineCreateDto,EngineUpdateDto>
    {
            
            /// <summary>
            /// The entity is found by key wrapper, raw id or number.
            /// </summary>
            Task<EngineInfo> GetEntity(EntityDto<string> input);

            Task<EngineInfo> GetEntityById(string id);

            Task<EngineInfo> GetEntityByNo(string no);
    }
}
