using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Extensions
{
    public static class UserDialogsExtensions
    {
        private const int AlertDelay = 300;

        /// <summary>
        /// Waits a moment before the alert, so a page that is still opening is shown under it.
        /// </summary>
        public static async Task AlertWithDelayAsync(this IUserDialogs dialogs, string message)
        {
            await Task.Delay(AlertDelay);
            await dialogs.AlertAsync(message, okText: AppStrings.Ok);
        }

        /// <summary>
        /// Shows the alert, then closes the page with the given action.
        /// </summary>
        public static async Task CloseWithAlert(this IUserDialogs dialogs, string message, Func<Task> close)
        {
            await dialogs.AlertWithDelayAsync(message);
            await close();
        }
    }
}
