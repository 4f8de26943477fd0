namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Opens a page for one item: its id and the title the page shows.
    /// </summary>
    public class IdTitleNavigationArgs
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
