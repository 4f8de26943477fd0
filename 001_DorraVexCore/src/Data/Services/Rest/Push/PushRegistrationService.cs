using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Push
{
    /// <summary>
    /// Ties the device's push token to the signed-in agent, so it is called after sign-in.
    /// </summary>
    public class PushRegistrationService : BaseRestService, IPushRegistrationService
    {
        public async Task RegisterDevice(string token)
        {
            var dto = new { Token = token };
            await GetData<BaseResponseDto<bool?>>(dto, "confirmPush");
        }

        public PushRegistrationService() : base(30000)
        {
        }
    }
}
