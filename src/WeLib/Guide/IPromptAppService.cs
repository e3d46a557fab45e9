/*
 * Guide contract: async CRUD over GuideDto keyed by string, plus lookups that return GuideInfo.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Guide.Dto;

namespace WePlatform.WeLib.Guide
{
    /// <summary>
    /// The lookups take an EntityDto&lt;string&gt;, an Id string or a code, and return GuideInfo
    /// rather than GuideDto.
    /// </summary>
    public interface IPromptAppService : ICalrivexZeroAsyncCrudAppService<GuideDto, string, IwbPagedRequestDto, 
        GuideCreateDto, GuideUpdateDto>
    {
        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<GuideInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<GuideInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<GuideInfo> GetEntityByNo(string no);
    }
}
