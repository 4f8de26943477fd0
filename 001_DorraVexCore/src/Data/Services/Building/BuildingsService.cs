/*
 * Posts an object id wrapped in BaseRequestDto to getBuildingList and returns the parsed envelope
 * holding a string-to-string dictionary.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Buildings;
using DorraVex.Core.Data.Services.Rest.Abstract;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.Data.Services.Building
{
	public class BuildingsService : BaseRestService, IBuildingsService
	{
		public BuildingsService(): base()
		{
		}
		
		public async Task<BaseResponseDto<System.Collections.Generic.Dictionary<string, string>>> GetBuildingList(int objectId)
		{
			var requestDto = new BaseRequestDto<int>(objectId);
			var request = RestRequestBuilder.Create()
				.SetRequestData("getBuildingList", Method.POST)
				.AddJsonBody(requestDto)
				.Apply();
			
			// Any exception, including authentication and error-body failures raised by
			// ExecuteAsync, yields null, so callers cannot tell failures apart.
			try
			{
				var response = await this.ExecuteAsync<BaseResponseDto<System.Collections.Generic.Dictionary<string, string>>>(request);

				return response.Data;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
