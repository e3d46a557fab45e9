/*
 * Declares the scene service contract: the inherited async CRUD operations over SceneDto with a
 * string key, paged requests and separate create and update DTOs, plus lookups by a scene number,
 * import and export.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Scene.Dto;

namespace WePlatform.WeLib.Scene
{
    public interface ISceneAppService : ICalrivexZeroAsyncCrudAppService<SceneDto, string, IwbPagedRequestDto,
        SceneCreateDto,SceneUpdateDto>
    {
        Task<List<string>> GetSceneGuideByNo(string no);
        Task<List<SceneBehaviorDto>> GetSceneBehavior(string no);
        Task<List<string>> GetSceneEnvironResourceNos(string no);
        Task<List<VariableDto>> GetSceneVariable(string no);
        /// <summary>
        /// Import takes one upload DTO and returns no result.
        /// </summary>
        Task Import(UploadSceneDto input);
        Task<string> ExportTemplate();
        /// <summary>
        /// Export takes the same paged request type as listing and returns its result as a string.
        /// </summary>
        Task<string> Export(IwbPagedRequestDto input);
        
            /// <summary>
            /// These three lookups return the SceneInfo entity rather than a DTO.
            /// </summary>
            Task<SceneInfo> GetEntity(EntityDto<string> input);

            Task<SceneInfo> GetEntityById(string id);

            Task<SceneInfo> GetEntityByNo(string no);
    }
}
