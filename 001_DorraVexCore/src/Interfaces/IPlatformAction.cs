/*
 * Platform hooks to open a URL, dialer, email composer or app store.
 */
namespace DorraVex.Core.Interfaces
{
    public interface IPlatformAction
    {
        void OpenUrl(string url);
        void OpenDial(string phone);
        void OpenEmail(string email);
        void OpenAppStore();
    }
}
