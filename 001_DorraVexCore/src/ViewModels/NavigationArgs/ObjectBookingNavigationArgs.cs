using DorraVex.Core.ViewModels.Developers;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Picks a complex of one developer for booking; Object is the current choice, null for none.
    /// </summary>
    public class ObjectBookingNavigationArgs
    {
        public ObjectItemViewModel Object { get; set; }
        public int DeveloperId { get; set; }
        public string DeveloperTitle { get; set; }
    }
}
