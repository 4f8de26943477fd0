using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Opens a complex's parking, or one garage section of it. The search entity already holds the
    /// building; ItemIndex is the section's position in the parking list.
    /// </summary>
    public class ParkingNavigationArgs
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public SearchObjectsEntity SearchObjectsEntity { get; set; }

        public int ItemIndex { get; set; }
    }
}
