/*
 * Copies a metro station DTO's Id and Name into a new entity.
 */
using DorraVex.Core.Data.DTO.Cities;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class MetroMapper
    {
        public static MetroEntity Map(this MetroDto dto)
        {
            return new MetroEntity
            {
                Id = dto.Id,
                Name = dto.Name
            };
        }
    }
}
