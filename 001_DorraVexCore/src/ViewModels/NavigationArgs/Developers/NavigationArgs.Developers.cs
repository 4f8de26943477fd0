/*
 * Adds an optional developer id and end-date text to what IdTitleNavigationArgs carries.
 */
namespace DorraVex.Core.ViewModels.NavigationArgs.Developers
{
    public class SpecialOfferNavigationArgs : IdTitleNavigationArgs
    {
        public int? DeveloperId { get; set; }
        public string DateEnd { get; set; }
    }
}
