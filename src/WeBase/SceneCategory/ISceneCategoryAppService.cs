/*
 * Scene category contract: async CRUD keyed by string, plus three lookups that return the
 * SceneCategoryInfo entity rather than a DTO.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeBase.SceneCategory.Dto;

namespace WePlatform.WeBase.SceneCategory
{
    /// <summary>
    /// GetEntity and GetEntityById both search by Id, one wrapped in EntityDto&lt;string&gt; and
    /// one as a plain string; GetEntityByNo searches by code.
    /// </summary>
    public interface ISceneCategoryAppService : ICalrivexZeroAsyncCrudAppService<SceneCategoryDto, string, IwbPagedRequestDto, 
        SceneCategoryCreateDto, SceneCategoryUpdateDto>
    {
        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<SceneCategoryInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<SceneCategoryInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<SceneCategoryInfo> GetEntityByNo(string no);
    }
}
