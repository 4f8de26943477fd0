/*
 * Turns login-service responses into simple results for the sign-in flow: booleans for sending
 * codes, the agent id string after confirming a code, and a partner link DTO. Code requests and
 * confirmations judge success by both the response flag and a non-null data body. Logout instead
 * throws when the response reports an error.
 */
using DorraVex.Core.Data.DTO.Authorization;
using DorraVex.Core.Data.Services.Login;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Login
{
    public class LoginManager : ILoginManager
    {
        private readonly ILoginService loginService;

        public LoginManager(ILoginService loginService)
        {
            this.loginService = loginService;
        }

        public async Task<bool> ReceiveCodeByEmailAsync(string email)
        {
            var result = await loginService.ReceiveCodeByEmailAsync(email);

            // Both conditions are needed, so a successful response with no body still counts as
            // failure.
            var isSuccess = result.Data.IsNotNull() && result.IsSuccessful;

            return isSuccess;
        }

        public async Task<bool> ReceiveCodeByPhoneNumberAsync(string phoneNumber)
        {
            var result = await loginService.ReceiveCodeByPhoneNumberAsync(phoneNumber);

            var isSuccess = result.Data.IsNotNull() && result.IsSuccessful;

            return isSuccess;
        }

        public async Task<bool> LogoutAsync()
        {
            var result = await loginService.LogoutAsync();

            // A null response also passes this check and yields false, because each step uses
            // null-conditional access.
            if (result?.Error == null)
            {
                return result?.Result?.Result ?? false;
            }

            // The error message is carried into the exception, so callers must catch it, unlike
            // the boolean failures of the other methods.
            throw new BadResponceException(result?.Error?.ErrorMessage);
        }

        public async Task<string> ConfirmPhoneAsync(string smsCode, string phone)
        {
            var result = await loginService.ConfirmPhoneAsync(smsCode, phone);

            var isSuccess = result.Data.IsNotNull() && result.IsSuccessful;

            // Null signals failure; on success the agent id comes from the nested result.
            return isSuccess ? result.Data.Result.AgentId : null;
        }

        public async Task<string> ConfirmEmailAsync(string emailCode, string email)
        {
            var result = await loginService.ConfirmEmailAsync(emailCode, email);

            var isSuccess = result.Data.IsNotNull() && result.IsSuccessful;

            return isSuccess ? result.Data.Result.AgentId : null;
        }

        public async Task<PartnerTextDto> GetBecomePartnerLinkAsync()
        {
            var result = await loginService.GetBecomePartnerLinkAsync();
            // The payload is returned as is and may be null.
            return result.Result;
        }
    }
}
