/*
 * Fetches, for one object id, a string-to-string building dictionary wrapped in the shared
 * response envelope.
 */
using DorraVex.Core.Data.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Building
{
    public interface IBuildingsService
    {
        Task<BaseResponseDto<Dictionary<string, string>>> GetBuildingList(int objectId);
    }
}
