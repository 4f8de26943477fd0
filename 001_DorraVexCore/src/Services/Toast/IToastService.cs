/*
 * Shows a toast with the given message text.
 */
namespace DorraVex.Core.Services.Toast
{
    public interface IToastService
    {
        void ShowToast(string message);
    }
}
