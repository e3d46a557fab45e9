/*
 * Declares the evaluation report template service contract: the inherited async CRUD operations
 * over EvalReportTemplateDto with a string key and paged requests, plus three lookups returning
 * the EvalReportTemplateInfo entity rather than a DTO.
 */
using System.Threading.Tasks;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;
using WePlatform.WeModel.Model.Dto;
using WePlatform.WeModel.ReportTemplate.Dto;

namespace WePlatform.WeModel.ReportTemplate
{
    public interface IEvalReportTemplateAppService : ICalrivexZeroAsyncCrudAppService<EvalReportTemplateDto, string, IwbPagedRequestDto,
        EvalReportTemplateCreateDto,EvalReportTemplateUpdateDto>
    {
        
  
            /// <summary>
            /// The lookups take a key wrapper, an id or a number.
            /// </summary>
            Task<EvalReportTemplateInfo> GetEntity(EntityDto<string> input);

            Task<EvalReportTemplateInfo> GetEntityById(string id);

            Task<EvalReportTemplateInfo> GetEntityByNo(string no);
    }
}
