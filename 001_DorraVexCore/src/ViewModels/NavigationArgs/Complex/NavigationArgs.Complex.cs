/*
 * Navigation argument types for the complex and flat screens. Each is filled through its
 * constructor and read-only afterwards, except where a setter is shown.
 */
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.ViewModels.NavigationArgs.Complex
{
    public class ComplexFlatNavArgs
    {
        /// <summary>
        /// The flatId array is stored as FlatIds exactly as given, and every text parameter
        /// defaults to an empty string rather than null.
        /// </summary>
        public ComplexFlatNavArgs(int[] flatId, string type = "", string area = "",
            string objectTitle = "", string flatNumber = "", string buildingTitle = "", bool fromCart = false)
        {
            FlatIds = flatId;
            Type = type;
            Area = area;
            ObjectTitle = objectTitle;
            FlatNumber = flatNumber;
            BuildingTitle = buildingTitle;
            FromCart = fromCart;
        }

        public int[] FlatIds { get; }

        public string Type { get; }

        public string Area { get; }

        public string ObjectTitle { get; }

        public string FlatNumber { get; }

        public string BuildingTitle { get; }

        public bool FromCart { get; }

        /// <summary>
        /// The constructor does not set this, so it holds the enum's default value until a caller
        /// assigns it.
        /// </summary>
        public PropertyType PropertyType { get; set; }
    }

    public class ComplexDetailsNavigationArgs
    {
        /// <summary>
        /// With the optional arguments omitted, the args describe a bookable flat in a new
        /// building: canBook is true, PropertyType is Flat and BuildingType is New.
        /// </summary>
        public ComplexDetailsNavigationArgs(int complexId, string complexTitle, string dateCompletion, string roomType, bool canBook = true,
            PropertyType propertyType = PropertyType.Flat, BuildingType buildingType = BuildingType.New)
        {
            ComplexId = complexId;
            ComplexTitle = complexTitle;
            DateCompletion = dateCompletion;
            RoomType = roomType;
            CanBook = canBook;
            PropertyType = propertyType;
            BuildingType = buildingType;
        }

        public int ComplexId { get; }

        public string ComplexTitle { get; }

        public string DateCompletion { get; }

        public bool CanBook { get; }

        public string RoomType { get; }

        public PropertyType PropertyType { get; }

        public BuildingType BuildingType { get; }
    }

    /// <summary>
    /// Plain settable holder for a map pin's address, coordinates and label, with no checks on any
    /// value.
    /// </summary>
    public class AppartmentOnMapAgrs
    {
        public string Address { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Label { get; set; }
    }
}
