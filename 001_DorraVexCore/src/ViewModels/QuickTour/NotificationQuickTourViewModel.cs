namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// Tour page about push notifications.
    /// </summary>
    public class NotificationQuickTourViewModel : QuickTourItemViewModel
    {
        public override string Title => "Будьте в курсе";

        public override string Description =>
            "Разрешите уведомления, чтобы узнавать о бронированиях, сделках и новых акциях застройщиков.";
    }
}
