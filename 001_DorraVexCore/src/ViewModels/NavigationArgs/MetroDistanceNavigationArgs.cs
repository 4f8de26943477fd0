namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// The saved metro distance filter: "пешком" or "на транспорте" (empty when unset) and the
    /// minutes, -1 when nothing is chosen. The picker sets MetroDistance to -1 on reset.
    /// </summary>
    public class MetroDistanceNavigationArgs
    {
        public string MetroMovementType { get; set; }

        public int MetroDistance { get; set; }
    }
}
