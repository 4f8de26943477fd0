/*
 * Wraps the remote calls for residential complexes and their documents. Each public method builds
 * an anonymous body and turns it into a POST request through RestRequestBuilder under a named
 * action. It runs the request through the inherited ExecuteAsync and hands back the response's
 * Data. Two methods share the getObjectList action and differ only in the filter they send, and
 * the native document lookup picks between two actions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.LifeComplexes;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.LifeComplexes
{
    public class LifeComplexService : BaseRestService, ILifeComplexesService
    {
        /// <summary>
        /// Passes 30000 to BaseRestService, the same value the other two services pass.
        /// </summary>
        public LifeComplexService() : base(30000)
        {
        }

        public async Task<LifeComplexesResponseDto> GetLifeComplexesAsync(int cityId, bool isCommercial = false)
        {
            // Projection initializers name the properties cityId and isCommercial after the
            // parameters, so renaming a parameter also renames the field that is sent.
            var body = new
            {
                cityId,
                isCommercial
            };
            var request = RestRequestBuilder.Create()
                .SetRequestData("getObjectList", Method.POST)
                .AddBody(body)
                .Apply();


            var response = await this.ExecuteAsync<LifeComplexesResponseDto>(request);
            return response.Data;
        }

        public async Task<LifeComplexesResponseDto> GetLifeComplexesByDeveloperIdAsync(int developerId)
        {
            // Uses the same getObjectList action as GetLifeComplexesAsync, but the body carries
            // only developerId, with no city or commercial flag.
            var body = new
            {
                developerId
            };
            var request = RestRequestBuilder.Create()
                .SetRequestData("getObjectList", Method.POST)
                .AddBody(body)
                .Apply();


            var response = await this.ExecuteAsync<LifeComplexesResponseDto>(request);
            return response.Data;
        }

        public async Task<BaseResponseDto<string>> GetObjectDocuments(int objectId)
        {
            var body = new
            {
                objectId
            };
            var request = RestRequestBuilder.Create()
                .SetRequestData("getObjectDocuments", Method.POST)
                .AddBody(body)
                .Apply();

            var response = await this.ExecuteAsync<BaseResponseDto<string>>(request);
            return response.Data;
        }

        public async Task<BaseResponseDto<IEnumerable<DocumentsDto>>> GetObjectDocumentsNative(int objectId, bool isCommercial)
        {
            var body = new
            {
                objectId
            };
            // isCommercial only picks the action name and is not sent: true gives
            // getCommercialObjectDocumentsNative, false gives getObjectDocumentsNative, and the
            // body is just objectId.
            var request = RestRequestBuilder.Create()
                .SetRequestData(isCommercial ? "getCommercialObjectDocumentsNative" : "getObjectDocumentsNative", Method.POST)
                .AddBody(body)
                .Apply();

            var response = await this.ExecuteAsync<BaseResponseDto<IEnumerable<DocumentsDto>>>(request);
            return response.Data;
        }
    }
}
