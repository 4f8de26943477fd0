/*
 * Copies a residential complex DTO's Id and Name into a new entity. No other fields are carried
 * over.
 */
using DorraVex.Core.Data.DTO.LifeComplexes;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class LifeComplexesMapper
    {
        public static LifeComplexEntity Map(this LifeComplexDto dto)
        {
            return new LifeComplexEntity
            {
                Id = dto.Id,
                Name = dto.Name
            };
        }
    }
}
