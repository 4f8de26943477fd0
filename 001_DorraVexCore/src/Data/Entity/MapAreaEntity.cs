/*
 * Describes a map viewport: a bounding box, a center point and an integer zoom level.
 */
namespace DorraVex.Core.Data.Entity
{
    public class MapAreaEntity
    {
        public MapBoundsEntity Bounds { get; set; }
        public AreaCenterEntity Center { get; set; }
        public int MapZoom { get; set; }
    }
}
