/*
 * Fetches the list of statuses wrapped in a BaseResponseDto, asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Statuses;

namespace DorraVex.Core.Data.Services.Rest.Statuses
{
    public interface IStatusesService
    {
        Task<BaseResponseDto<List<StatusDTO>>> GetStatusesListAsync();
    }
};
