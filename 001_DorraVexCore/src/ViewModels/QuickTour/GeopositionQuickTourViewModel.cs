namespace DorraVex.Core.ViewModels.QuickTour
{
    /// <summary>
    /// Tour page about the complexes near the agent.
    /// </summary>
    public class GeopositionQuickTourViewModel : QuickTourItemViewModel
    {
        public override string Title => "Объекты рядом с вами";

        public override string Description =>
            "Разрешите доступ к геопозиции, чтобы видеть жилые комплексы рядом с вами и расстояние до них.";
    }
}
