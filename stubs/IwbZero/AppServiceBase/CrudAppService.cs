// Stand-in for the maker's framework (IwbZero): the CRUD service contract and the base of every application service.
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Application.Services;
using Abp.Application.Services.Dto;
using Abp.Runtime.Caching;
using Abp.UI;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace IwbZero.AppServiceBase
{
    public interface ICalrivexZeroAsyncCrudAppService<TEntityDto, TPrimaryKey, in TGetAllInput, in TCreateInput, in TUpdateInput>
        : IApplicationService
    {
        Task<List<SelectListItem>> GetSelectList();

        Task<string> GetSelectStr();

        Task Create(TCreateInput input);

        Task Update(TUpdateInput input);

        Task Delete(EntityDto<TPrimaryKey> input);

        Task<PagedResultDto<TEntityDto>> GetAll(TGetAllInput input);

        Task<TEntityDto> GetDto(EntityDto<TPrimaryKey> input);

        Task<TEntityDto> GetDtoById(TPrimaryKey id);

        Task<TEntityDto> GetDtoByNo(string no);
    }

    public abstract class CalrivexZeroAppServiceBase : ApplicationService
    {
        public ICacheManager CacheManager { get; set; }

        /// <summary>Reports a validation error to the caller.</summary>
        protected virtual void CheckErrors(string error)
        {
            throw new UserFriendlyException(error);
        }

        /// <summary>Reports an error by its name.</summary>
        protected virtual void ThrowError(string error, bool isLocalized = false)
        {
            CheckErrors(error);
        }
    }
}
