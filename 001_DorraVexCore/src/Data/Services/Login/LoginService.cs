/*
 * Sign-in works in two steps: a code is requested by phone or email, then confirmed together with
 * the same contact. Only the two confirm calls store a token, through CacheSessionToken. Every
 * call passes an anonymous body and a server method name to the inherited GetData, and logout
 * clears the token only on a clean reply.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Authorization;
using DorraVex.Core.Data.Services.Rest.Abstract;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Services.Login
{
    /// <summary>
    /// Sign-in by a one-time code. A confirmed code gives the session token, which is cached here
    /// for every later request; logout drops it.
    /// </summary>
    public class LoginService : BaseRestService, ILoginService
    {
        public async Task<ResponseDto<AuthorizationResponseDto>> ReceiveCodeByPhoneNumberAsync(string phoneNumber)
        {
            // This only asks for a code. No token is stored until ConfirmPhoneAsync succeeds.
            var dto = new { Phone = phoneNumber };
            return await GetData<AuthorizationResponseDto>(dto, "loginPhone");
        }

        public async Task<ResponseDto<AuthorizationResponseDto>> ReceiveCodeByEmailAsync(string email)
        {
            var dto = new { Email = email };
            return await GetData<AuthorizationResponseDto>(dto, "loginEmail");
        }

        /// <summary>
        /// The parameters come as code first, then phone, the reverse of the order in the body, so
        /// call sites can easily swap them.
        /// </summary>
        public async Task<ResponseDto<ConfirmCodeResponseDto>> ConfirmPhoneAsync(string smsCode, string phone)
        {
            var dto = new { Phone = phone, Code = smsCode };
            var response = await GetData<ConfirmCodeResponseDto>(dto, "confirmPhone");
            // The token is stored before this returns, so a request the caller makes after
            // awaiting it already finds the token cached.
            CacheSessionToken(response);
            return response;
        }

        public async Task<ResponseDto<ConfirmCodeResponseDto>> ConfirmEmailAsync(string emailCode, string email)
        {
            var dto = new { Email = email, Code = emailCode };
            var response = await GetData<ConfirmCodeResponseDto>(dto, "confirmEmail");
            CacheSessionToken(response);
            return response;
        }

        public async Task<AuthorizationResponseDto> LogoutAsync()
        {
            var response = await GetData<AuthorizationResponseDto>(null, "logout");

            // The token is kept when the call did not reach the server or the server refused, so
            // the agent stays signed in.
            if (response.IsSuccessful && response.Data.IsNotNull() && response.Data.Error.IsNull())
            {
                ClearToken();
            }

            // The payload comes back even when the token was kept, so callers can read its Error.
            return response.Data;
        }

        public async Task<BaseResponseDto<PartnerTextDto>> GetBecomePartnerLinkAsync()
        {
            var response = await GetData<BaseResponseDto<PartnerTextDto>>(null, "getPartnerText");
            // The wrapper is returned rather than its Result, or null when no response came back.
            return response?.Data;
        }

        public LoginService() : base(30000)
        {
        }

        private void CacheSessionToken(ResponseDto<ConfirmCodeResponseDto> response)
        {
            // A missing Data or Result gives a null token, which the check below treats like an
            // empty one, so nothing is cached.
            var token = response.Data?.Result?.Token;

            if (response.IsSuccessful && token.IsNotNullNorEmpty())
            {
                // Only a successful reply that carries a token overwrites the cache. A failed
                // confirm leaves any earlier token in place.
                CacheToken(token);
            }
        }
    }
}
