/*
 * One server call sends a city id and returns the parsed districts reply as it arrives.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.Regions;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Regions
{
    /// <summary>
    /// Fetches the districts of one city.
    /// </summary>
    public class RegionsService : BaseRestService, IRegionsService
    {
        public async Task<RegionsResponseDto> GetRegionsAsync(int cityId)
        {
            var dto = new
            {
                CityId = cityId
            };

            var response = await GetData<RegionsResponseDto>(dto, "getAreaList");

            // The whole reply DTO is handed back unchanged, so any error inside it is for the
            // caller to check.
            return response.Data;
        }

        public RegionsService() : base(30000)
        {
        }
    }
}
