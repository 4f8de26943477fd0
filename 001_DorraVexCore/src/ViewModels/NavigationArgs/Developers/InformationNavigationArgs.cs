namespace DorraVex.Core.ViewModels.NavigationArgs.Developers
{
    /// <summary>
    /// Opens one row of a developer's information: Id is the row's id and Title its name.
    /// </summary>
    public class InformationNavigationArgs : IdTitleNavigationArgs
    {
        public int DeveloperId { get; set; }
    }
}
