/*
 * Fetches the updates list, checks for an update, and gets the current icon as an int, each
 * wrapped in BaseResponseDto.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Updates;

namespace DorraVex.Core.Data.Services.Rest.Updates
{
    public interface IUpdateService
    {
        Task<BaseResponseDto<UpdatesListDto>> GetUpdatesList();

        Task<BaseResponseDto<UpdateDto>> CheckUpdate();

        Task<BaseResponseDto<int>> GetCurrentIcon();
    }
}
