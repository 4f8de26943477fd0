/*
 * Fetches user info asynchronously in a BaseResponseDto and exposes a synchronous IsLoggined flag.
 */
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Users;

namespace DorraVex.Core.Data.Services.Rest.Users
{
    public interface IUsersService
    {
        Task<BaseResponseDto<UserInfoDto>> GetUserInfoAsync();
        
        bool IsLoggined { get; }
    }
}
