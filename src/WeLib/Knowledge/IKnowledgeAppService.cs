/*
 * Knowledge entry contract: async CRUD keyed by string, plus lookups that return the KnowledgeInfo
 * entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeLib.Knowledge.Dto;

namespace WePlatform.WeLib.Knowledge
{
    /// <summary>
    /// GetEntity takes the Id inside an EntityDto&lt;string&gt;, GetEntityById takes it as a string
    /// and GetEntityByNo takes the code; each returns KnowledgeInfo, not KnowledgeDto.
    /// </summary>
    public interface IKnowledgeAppService : ICalrivexZeroAsyncCrudAppService<KnowledgeDto, string, IwbPagedRequestDto, 
        KnowledgeCreateDto, KnowledgeUpdateDto>
    {
        /// <summary>
        /// 普通写法详情
        /// </summary>
        Task<KnowledgeInfo> GetEntity(EntityDto<string> input);

        /// <summary>
        /// 根据id查询
        /// </summary>
        Task<KnowledgeInfo> GetEntityById(string id);

        /// <summary>
        /// 根据编码查询
        /// </summary>
        Task<KnowledgeInfo> GetEntityByNo(string no);
    }
}
