/*
 * The four double edges of a map bounding box: north, south, east and west.
 */
namespace DorraVex.Core.Data.Entity
{
    public class MapBoundsEntity
    {
        public double North { get; set; }
        public double South { get; set; }
        public double East { get; set; }
        public double West { get; set; }
    }
}
