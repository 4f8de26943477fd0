/*
 * Contract to register a device for push with a token string.
 */
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Push
{
    public interface IPushRegistrationService
    {
        Task RegisterDevice(string token);
    }
}
