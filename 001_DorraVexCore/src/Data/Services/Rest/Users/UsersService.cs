using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Users;
using DorraVex.Core.Data.Services.Rest.Abstract;
using Xamarin.Essentials;

namespace DorraVex.Core.Data.Services.Rest.Users
{
    /// <summary>
    /// The signed-in agent's profile; the server knows the agent by the session token.
    /// </summary>
    public class UsersService : BaseRestService, IUsersService
    {
        /// <summary>
        /// True while a session token is cached, that is from a confirmed code until logout or
        /// until the server ends the session.
        /// </summary>
        public bool IsLoggined => !string.IsNullOrWhiteSpace(Preferences.Get("TokenCacheKey", string.Empty));

        public async Task<BaseResponseDto<UserInfoDto>> GetUserInfoAsync()
        {
            var response = await GetData<BaseResponseDto<UserInfoDto>>(null, "getUserInfo");
            return response?.Data;
        }

        public UsersService() : base(30000)
        {
        }
    }
}
