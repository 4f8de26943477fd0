/*
 * Supplies the title and description of the push-notification tour page from the app strings;
 * QuickTourViewModel places it second in its pager.
 */
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// Tour page about push notifications.
    /// </summary>
    public class NotificationQuickTourViewModel : QuickTourItemViewModel
    {
        public override string Title => AppStrings.NotificationQuickTourTitle;

        public override string Description =>
            AppStrings.NotificationQuickTourDescription;
    }
}
