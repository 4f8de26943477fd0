/*
 * Gets user info from the users service and maps the returned DTO to an entity; login state is
 * read straight from the service.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Users;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Users
{
    public class UsersManager : IUsersManager
    {
        private readonly IUsersService usersService;

        public bool IsLoggined => usersService.IsLoggined;

        public UsersManager(IUsersService usersService)
        {
            this.usersService = usersService;
        }

        public async Task<UserInfoEntity> GetUserInfoAsync()
        {
            var response = await usersService.GetUserInfoAsync();
            // A null response or Result short-circuits to a null entity, so Map is never called on
            // null.
            var dto = response?.Result;

            var entity = dto?.Map();

            return entity;
        }
    }
}
