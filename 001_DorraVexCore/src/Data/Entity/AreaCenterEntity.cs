/*
 * Holds a latitude and longitude pair, both doubles, for a map area's center point.
 */
namespace DorraVex.Core.Data.Entity
{
    public class AreaCenterEntity
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
