namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// The complex whose buildings are listed, and the subtitle the picker shows.
    /// </summary>
    public class BuildingsNavigationArgs
    {
        public int LifeComplexId { get; set; }
        public string Subtitle { get; set; }
    }
}
