using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// Tour page about the complexes near the agent.
    /// </summary>
    public class GeopositionQuickTourViewModel : QuickTourItemViewModel
    {
        public override string Title => AppStrings.GeopositionQuickTourTitle;

        public override string Description =>
            AppStrings.GeopositionQuickTourDescription;
    }
}
