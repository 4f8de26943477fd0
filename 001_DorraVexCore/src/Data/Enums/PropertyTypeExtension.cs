/*
 * Maps a property type description string to PropertyType with an exact, case-sensitive switch.
 */
namespace DorraVex.Core.Data.Enums
{
    public static class PropertyTypeExtension
    {
        public static PropertyType FromDescription(this string propertyTypeDescription)
        {
            switch (propertyTypeDescription)
            {
                case "flat":
                    return PropertyType.Flat;
                case "parking":
                    return PropertyType.Parking;
                case "pantry":
                    return PropertyType.Storage;
                // Any other text, including null or different casing such as "Flat", falls back to
                // PropertyType.Flat.
                default:
                    return PropertyType.Flat;
            }
        }
    }
}
