/*
 * Turns a flats search-result DTO into a lazy sequence of flat-parameter entities, one per room
 * category whose text count parses to a nonzero integer. The DTO holds one parameter block per
 * room category. The sequence method passes each kept block to the single-block Map overload,
 * along with the matching room-category value, the parsed count and the caller's property type.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Mappers
{
    public static class FlatsMapper
    {
        /// <summary>
        /// An iterator: nothing runs until the result is enumerated, and each enumeration reparses
        /// every count. Entities come out in the fixed order studio, one, two, three, four,
        /// four-plus rooms. Counts of "3" or "-2" produce an entity. Counts of "0", "" or "abc" are
        /// skipped. Each category block must be non-null when enumeration reaches it, or the Count
        /// access throws.
        /// </summary>
        public static IEnumerable<FlatParamsEntity> Map(this FlatsDto dto, PropertyType propertyType)
        {
            if(int.TryParse(dto.Studio.Count, out var count) && count != 0)
                yield return dto.Studio.Map(RoomCounter.Studio, count, propertyType);

            if (int.TryParse(dto.OneRoomFlat.Count, out count) && count != 0)
                yield return dto.OneRoomFlat.Map(RoomCounter.OneRoom, count, propertyType);

            if (int.TryParse(dto.TwoRoomFlat.Count, out count) && count != 0)
                yield return dto.TwoRoomFlat.Map(RoomCounter.TwoRooms, count, propertyType);

            if (int.TryParse(dto.ThreeRoomFlat.Count, out count) && count != 0)
                yield return dto.ThreeRoomFlat.Map(RoomCounter.ThreeRooms, count, propertyType);

            if (int.TryParse(dto.FourRoomFlat.Count, out count) && count != 0)
                yield return dto.FourRoomFlat.Map(RoomCounter.FourRooms, count, propertyType);

            if (int.TryParse(dto.FourPlusRoomFlat.Count, out count) && count != 0)
                yield return dto.FourPlusRoomFlat.Map(RoomCounter.MoreThanFourRooms, count, propertyType);
        }

        /// <summary>
        /// Count comes from the already-parsed argument rather than from the block. Every null
        /// nullable field becomes its type's default value (zero for a numeric type).
        /// </summary>
        public static FlatParamsEntity Map(this FlatParamsDto dto, RoomCounter roomCounter, int count, PropertyType propertyType)
        {
            return new FlatParamsEntity
            {
                AreaAllMax = dto.AreaAllMax.GetValueOrDefault(),
                AreaAllMin = dto.AreaAllMin.GetValueOrDefault(),
                CostMax = dto.CostMax.GetValueOrDefault(),
                CostMin = dto.CostMin.GetValueOrDefault(),
                Count = count,
                PriceMax = dto.PriceMax.GetValueOrDefault(),
                PriceMin = dto.PriceMin.GetValueOrDefault(),
                FlatType = roomCounter,
                PropertyType = propertyType
            };
        }
    }
}
