/*
 * The three requests share one shape. Each names a server method, sends no body, and returns the
 * reply's wrapper, or null when GetData yields no response.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Updates;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Updates
{
    /// <summary>
    /// Update checks; none of the requests has a body, the platform goes in the headers.
    /// </summary>
    public class UpdateService : BaseRestService, IUpdateService
    {
        public async Task<BaseResponseDto<UpdatesListDto>> GetUpdatesList()
        {
            var response = await GetData<BaseResponseDto<UpdatesListDto>>(null, "getUpdatesInfo");
            return response?.Data;
        }

        /// <summary>
        /// This returns a single update entry, where GetUpdatesList returns the list.
        /// </summary>
        public async Task<BaseResponseDto<UpdateDto>> CheckUpdate()
        {
            var response = await GetData<BaseResponseDto<UpdateDto>>(null, "checkUpdates");
            return response?.Data;
        }

        /// <summary>
        /// The wrapper is returned unopened, so callers read the icon number from its Result and
        /// must handle a null wrapper.
        /// </summary>
        public async Task<BaseResponseDto<int>> GetCurrentIcon()
        {
            var response = await GetData<BaseResponseDto<int>>(null, "getIconID");
            return response?.Data;
        }

        public UpdateService() : base(30000)
        {
        }
    }
}
