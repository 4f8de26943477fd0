/*
 * Copies a flat search-result DTO into a FlatItemEntity, each property into the property of the
 * same name, with no parsing, defaulting or renaming.
 */
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class FlatItemMapper
    {
        /// <summary>
        /// dto must be non-null, since every property is read from it directly. Values are assigned
        /// without conversion, so each entity property must have a type that accepts the matching
        /// DTO property.
        /// </summary>
        public static FlatItemEntity Map(this FlatItemDto dto) =>
            new FlatItemEntity
            {
                Id = dto.Id,
                Address = dto.Address,
                Area = dto.Area,
                AreaAll = dto.AreaAll,
                AreaHall = dto.AreaHall,
                AreaKitchen = dto.AreaKitchen,
                AreaLiving = dto.AreaLiving,
                CaseTitle = dto.CaseTitle,
                CompletionType = dto.CompletionType,
                DateCompletion = dto.DateCompletion,
                Entrance = dto.Entrance,
                FlatImage = dto.FlatImage,
                Floor = dto.Floor,
                FloorImage = dto.FloorImage,
                Floors = dto.Floors,
                IsStudio = dto.IsStudio,
                Latitude = dto.Latitude,
                Longitude = dto.Longitude,
                Number = dto.Number,
                NumRooms = dto.NumRooms,
                ObjectTitle = dto.ObjectTitle,
                Subway = dto.Subway,
                TotalCost = dto.TotalCost,
                TotalCostBase = dto.TotalCostBase,
                Status = dto.Status,
                StatusColor = dto.StatusColor,
                StatusId = dto.StatusId
            };
    }
}
