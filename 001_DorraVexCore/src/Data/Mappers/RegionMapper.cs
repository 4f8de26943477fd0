/*
 * Turns a region DTO into a RegionEntity by copying only Id and Name; no reverse mapping exists.
 */
using DorraVex.Core.Data.DTO.Regions;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class RegionMapper
    {
        public static RegionEntity Map(this RegionDto dto)
        {
            return new RegionEntity
            {
                Id = dto.Id,
                Name = dto.Name
            };
        }
    }
}
