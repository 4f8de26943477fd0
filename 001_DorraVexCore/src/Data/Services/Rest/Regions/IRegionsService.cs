/*
 * Fetches the regions response for a given city id, asynchronously.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.Regions;

namespace DorraVex.Core.Data.Services.Rest.Regions
{
    public interface IRegionsService
    {
        Task<RegionsResponseDto> GetRegionsAsync(int cityId);
    }
}
