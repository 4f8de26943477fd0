namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// An object by id; IsBuilding tells that the id is a building's rather than a flat's.
    /// </summary>
    public class IdNavigationArgs
    {
        public int Id { get; set; }

        public bool IsBuilding { get; set; }

        public string Subtitle { get; set; }

        public bool DontHideToolbar { get; set; }
    }
}
