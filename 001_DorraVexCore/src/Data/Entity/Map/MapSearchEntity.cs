using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Entity.Map
{
    /// <summary>
    /// Opens the map search: the filter to search with and the kind of buildings. MainScreen is
    /// true when the map is opened from the main screen to pick a map area.
    /// </summary>
    public class MapSearchEntity
    {
        public BuildingType BuildingType { get; set; }
        public SearchObjectsEntity SearchEntity { get; set; }
        public bool MainScreen { get; set; }
    }
}
