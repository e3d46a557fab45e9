/*
 * Declares the scene flow service contract: the inherited async CRUD operations over SceneFlowDto
 * with a string key, plus a copy operation and three lookups that return the SceneFlowInfo entity
 * rather than a DTO.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Scene.Dto;
using WePlatform.WeModel.Model.Dto;
using WePlatform.WeLib.SceneFlow.Dto;

namespace WePlatform.WeLib.SceneFlow
{
    public interface ISceneFlowAppService : ICalrivexZeroAsyncCrudAppService<SceneFlowDto, string, IwbPagedRequestDto, SceneFlowCreateDto,SceneFlowUpdateDto>
    {
        /// <summary>
        /// Copy takes only the key of an existing flow and returns no result.
        /// </summary>
        Task Copy(EntityDto<string> input);
           Task<SceneFlowInfo> GetEntity(EntityDto<string> input);

            Task<SceneFlowInfo> GetEntityById(string id);

            Task<SceneFlowInfo> GetEntityByNo(string no);
    }
    
 
}
