/*
 * Declares one call that returns the new-app information DTO.
 */
using DorraVex.Core.Data.DTO;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest
{
    public interface INewAppService
    {
        Task<NewAppDto> GetNewAppInfo();
    }
}
