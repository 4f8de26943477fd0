/*
 * Holds a user info entity in a settable property, with no logic of its own.
 */
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Managers.Users
{
    public class UserInformation: IUserInformation
    {
        public UserInfoEntity UserInfoEntity { get; set; }

        public UserInformation()
        {
        }
    }
}
