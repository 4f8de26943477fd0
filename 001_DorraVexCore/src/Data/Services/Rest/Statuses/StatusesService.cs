using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Statuses;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Statuses
{
    /// <summary>
    /// Fetches the flat statuses offered in the status filter; the request has no body.
    /// </summary>
    public class StatusesService : BaseRestService, IStatusesService
    {
        public async Task<BaseResponseDto<List<StatusDTO>>> GetStatusesListAsync()
        {
            var response = await GetData<BaseResponseDto<List<StatusDTO>>>(null, "getStatusFlatsList");
            return response?.Data;
        }

        public StatusesService() : base(30000)
        {
        }
    }
}
