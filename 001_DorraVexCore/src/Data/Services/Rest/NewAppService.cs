using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest
{
    /// <summary>
    /// Fetches the banner of a newer app; null when the server sends no result.
    /// </summary>
    public class NewAppService : BaseRestService, INewAppService
    {
        public async Task<NewAppDto> GetNewAppInfo()
        {
            var response = await GetData<BaseResponseDto<NewAppDto>>(null, "getNewAppInfo");
            return response?.Data?.Result;
        }

        public NewAppService() : base(30000)
        {
        }
    }
}
