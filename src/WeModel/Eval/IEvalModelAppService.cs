/*
 * Declares the evaluation model service contract: the inherited async CRUD operations over
 * EvalModelDto with a string key, plus three lookups returning the EvalModelInfo entity.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Eval.Dto;
using WePlatform.WeModel.Model.Dto;


namespace WePlatform.WeModel.Eval
{
    public interface IEvalModelAppService : ICalrivexZeroAsyncCrudAppService<EvalModelDto, string, IwbPagedRequestDto,
        EvalModelCreateDto,EvalModelUpdateDto>
    {
        
   
            /// <summary>
            /// The lookups take a key wrapper, an id or a number.
            /// </summary>
            Task<EvalModelInfo> GetEntity(EntityDto<string> input);

            Task<EvalModelInfo> GetEntityById(string id);

            Task<EvalModelInfo> GetEntityByNo(string no);
    }
}
