/*
 * Fetches the metro stations of one city by posting "getMetroList" with the city id in the body
 * and returns the deserialized payload unchanged.
 */
using System.Threading.Tasks;
using RestSharp;
using DorraVex.Core.Data.DTO.Cities;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Cities
{
    public class MetroService : BaseRestService, IMetroService
    {
        public async Task<MetroResponseDto> GetMetroAsync(int cityId)
        {
            var dto = new
            {
                CityId = cityId
            };

            // The anonymous object is attached with AddBody, while every other request in these
            // services uses AddJsonBody.
            var request = RestRequestBuilder.Create()
                .SetRequestData("getMetroList", Method.POST)
                .AddBody(dto)
                .Apply();

            var response = await ExecuteAsync<MetroResponseDto>(request);

            return response.Data;
        }

        public MetroService() : base(30000)
        {
        }
    }
}
