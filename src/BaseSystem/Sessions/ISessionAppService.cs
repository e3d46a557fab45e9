/*
 * Contract for one call that returns the current login information as a single output DTO.
 */
using System.Threading.Tasks;
using Abp.Application.Services;
using WePlatform.BaseSystem.Sessions.Dto;

namespace WePlatform.BaseSystem.Sessions
{
    public interface ISessionAppService : IApplicationService
    {
        Task<GetCurrentLoginInformationsOutput> GetCurrentLoginInformations();
    }
}
