/*
 * Fetches the city list by posting the "getCityList" action through the base class's ExecuteAsync
 * and returns the deserialized payload unchanged.
 */
using System.Threading.Tasks;
using RestSharp;
using DorraVex.Core.Data.DTO.Cities;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Cities
{
    public class CitiesService : BaseRestService, ICitiesService
    {
        public async Task<CitiesResponseDto> GetCitiesAsync()
        {
            // No body is attached, so the action name alone selects the server operation.
            var request = RestRequestBuilder.Create()
                .SetRequestData("getCityList", Method.POST)
                .Apply();

            var response = await ExecuteAsync<CitiesResponseDto>(request);

            return response.Data;
        }

        public CitiesService() : base(30000)
        {
        }
    }
}
