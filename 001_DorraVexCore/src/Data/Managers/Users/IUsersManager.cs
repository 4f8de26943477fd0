/*
 * Two contracts: one holds a settable user info entity, and the other fetches that entity
 * asynchronously and reports whether the user is logged in.
 */
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Users
{
    public interface IUserInformation
    {
        UserInfoEntity UserInfoEntity { get; set; }
    }

    public interface IUsersManager
    {
        Task<UserInfoEntity> GetUserInfoAsync();
        bool IsLoggined { get; }
    }
}
