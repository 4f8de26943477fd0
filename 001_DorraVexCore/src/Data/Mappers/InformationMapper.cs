/*
 * Copies booking and trade-information DTOs into their entity counterparts. Both overloads copy
 * the same three fields, Id, Name and Description, and nothing else. The receiver's static type
 * selects which extension method the compiler calls.
 */
using DorraVex.Core.Data.DTO.Developers;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.Data.Mappers
{
    public static class InformationMapper
    {
        public static BookingEntity Map(this BookingDto dto)
        {
            return new BookingEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Description = dto.Description
            };
        }

        public static TradeInformationEntity Map(this TradeInformationDto dto)
        {
            return new TradeInformationEntity
            {
                Id = dto.Id,
                Name = dto.Name,
                Description = dto.Description
            };
        }
    }
}
