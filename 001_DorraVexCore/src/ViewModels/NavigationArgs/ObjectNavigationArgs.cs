using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Opens an object (residential complex) page, or one of its pages such as documents or
    /// webcams, for one building. Pages that need only the id and the titles leave the rest at
    /// their defaults: building 0, a new building, a flat.
    /// </summary>
    public class ObjectNavigationArgs
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public int BuildingId { get; set; }

        public BuildingType BuildingType { get; set; }

        public PropertyType PropertyType { get; set; }
    }
}
