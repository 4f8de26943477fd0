/*
 * Changes the icon to the one identified by an integer id.
 */
namespace DorraVex.Core.Services
{
    public interface IChangeIconService
    {
        void ChangeIcon(int iconId);
    }
}
