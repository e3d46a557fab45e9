/*
 * Declares the evaluation target service contract: the inherited async CRUD operations over
 * EvalTargetDto with a string key and paged requests, plus three lookups returning the
 * EvalTargetInfo entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Model.Dto;
using WePlatform.WeModel.Target.Dto;

namespace WePlatform.WeModel.Target
{
    public interface IEvalTargetAppService : ICalrivexZeroAsyncCrudAppService<EvalTargetDto, string, IwbPagedRequestDto,
        EvalTargetCreateDto,EvalTargetUpdateDto>
    {
       
 
            /// <summary>
            /// The lookups take a key wrapper, a raw id or a number.
            /// </summary>
            Task<EvalTargetInfo> GetEntity(EntityDto<string> input);

            Task<EvalTargetInfo> GetEntityById(string id);

            Task<EvalTargetInfo> GetEntityByNo(string no);
    }
}
