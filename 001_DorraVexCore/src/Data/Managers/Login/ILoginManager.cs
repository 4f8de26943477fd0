/*
 * Code-based sign-in contract: request a code by phone or email, then confirm it with the code and
 * the phone or email, which returns a string. It also covers logout and partner text.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.Authorization;

namespace DorraVex.Core.Data.Managers.Login
{
    public interface ILoginManager
    {
        Task<bool> ReceiveCodeByPhoneNumberAsync(string phoneNumber);
        Task<bool> ReceiveCodeByEmailAsync(string email);
        Task<string> ConfirmPhoneAsync(string smsCode, string phone);
        Task<string> ConfirmEmailAsync(string emailCode, string email);
        Task<bool> LogoutAsync();
        Task<PartnerTextDto> GetBecomePartnerLinkAsync();
    }
}
