/*
 * Converts a city DTO into a CityEntity by copying its id, name and coordinates unchanged, with no
 * parsing or validation.
 */
using DorraVex.Core.Data.DTO.Cities;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class CityMapper
    {
        public static CityEntity Map(this CityDto dto) =>
            new CityEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Longitude = dto.Longitude,
                Latitude = dto.Latitude
            };
    }
}
