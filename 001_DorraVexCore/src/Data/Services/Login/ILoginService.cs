/*
 * Declares code-based sign-in: request a code by phone or by email, confirm it with the code and
 * the matching phone or email, log out, and fetch the become-partner text.
 */
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Authorization;
using DorraVex.Core.Data.Entity;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Login
{
    public interface ILoginService
    {
        Task<ResponseDto<AuthorizationResponseDto>> ReceiveCodeByPhoneNumberAsync(string phoneNumber);
        Task<ResponseDto<AuthorizationResponseDto>> ReceiveCodeByEmailAsync(string email);
        /// <summary>
        /// The confirm calls take the code first and the phone or email second; both are strings,
        /// so a swapped order still compiles.
        /// </summary>
        Task<ResponseDto<ConfirmCodeResponseDto>> ConfirmPhoneAsync(string smsCode, string phone);
        Task<ResponseDto<ConfirmCodeResponseDto>> ConfirmEmailAsync(string emailCode, string email);
        Task<AuthorizationResponseDto> LogoutAsync();
        Task<BaseResponseDto<PartnerTextDto>> GetBecomePartnerLinkAsync();
    }
}
