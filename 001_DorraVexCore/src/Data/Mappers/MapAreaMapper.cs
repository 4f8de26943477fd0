/*
 * Runs in the opposite direction from most mappers, turning map-area entities into DTOs. The area
 * overload copies the zoom and delegates its nested Bounds and Center to the two overloads below
 * it. The bounds overload copies the four edges, and the center overload copies latitude and
 * longitude.
 */
using DorraVex.Core.Data.DTO.SearchObjects;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class MapAreaMapper
    {
        public static MapAreaDto Map(this MapAreaEntity entity)
        {
            return new MapAreaDto
            {
                MapZoom = entity.MapZoom,
                Bounds = entity.Bounds.Map(),
                Center = entity.Center.Map(),
            };
        }
        public static MapBoundsDto Map(this MapBoundsEntity entity)
        {
            return new MapBoundsDto
            {
                East = entity.East,
                West = entity.West,
                North = entity.North,
                South = entity.South
            };
        }
        public static AreaCenterDto Map(this AreaCenterEntity entity)
        {
            return new AreaCenterDto
            {
                Latitude = entity.Latitude,
                Longitude = entity.Longitude
            };
        }

    }
}
