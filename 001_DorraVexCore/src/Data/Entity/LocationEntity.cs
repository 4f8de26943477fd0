/*
 * Holds a location as a string id paired with a display name.
 */
namespace DorraVex.Core.Data.Entity
{
    public class LocationEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
