/*
 * Builds a map-marker entity from a DTO by copying its title, coordinates, cost range and object
 * count unchanged.
 */
using DorraVex.Core.Data.DTO.SearchObjects;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class MapViewObjectMapper
    {
        public static MapViewObjectEntity Map(this MapViewObjectDto dto)
        {
            return new MapViewObjectEntity
            {
                Title = dto.Title,
                Latitude = dto.Latitude,
                Longitude = dto.Longitude,
                CostMax = dto.CostMax,
                CostMin = dto.CostMin,
                Count = dto.Count
            };
        }
    }
}
