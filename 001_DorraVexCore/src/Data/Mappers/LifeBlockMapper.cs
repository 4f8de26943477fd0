/*
 * Converts residential-complex block search results into entities in three shapes: full, simple
 * and commercial. The full and commercial shapes also expand the block's nested flats DTO through
 * FlatsMapper into per-room-category parameter entities. The simple shape carries an image and an
 * identifier but no flat breakdown.
 */
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Mappers
{
    public static class LifeBlockMapper
    {
        /// <summary>
        /// FlatsParams receives the lazy sequence from FlatsMapper, not a materialized list. Its
        /// counts are parsed each time the property is enumerated, not here. A null Flats block or
        /// category block therefore throws only when that enumeration happens, not during this
        /// mapping. The caller's propertyType is stamped onto every flat-parameter entity.
        /// </summary>
        public static LifeBlockEntity Map(this LifeBlockDto dto, PropertyType propertyType)
        {
            return new LifeBlockEntity
            {
                NewObjectId = dto.NewObjectId,
                DevHeader = dto.DevHeader,
                ComplexTitle = dto.ComplexTitle,
                AreaName = dto.AreaName,
                SubwayStationName = dto.SubwayStationName,
                SubwayDistance = dto.SubwayDistance,
                MovementItem = dto.MovementItem,
                MovementTypeName = dto.MovementTypeName,
                Count = dto.Count,
                CostMax = dto.CostMax,
                CostMin = dto.CostMin,
                PriceMax = dto.PriceMax,
                PriceMin = dto.PriceMin,
                AreaAllMax = dto.AreaAllMax,
                AreaAllMin = dto.AreaAllMin,
                DateCompletion = dto.DateCompletion,
                CompletionType = dto.CompletionType,
                CompletionTypeShort = dto.CompletionTypeShort,
                BlockTitleShort = dto.BlockTitleShort,
                BlockTitle = dto.BlockTitle,
                FlatsParams = dto.Flats.Map(propertyType)
            };
        }

        /// <summary>
        /// Unlike the full shape, this copies Id and Title directly and adds Image. It leaves out
        /// the date fields, the short titles and any per-room breakdown.
        /// </summary>
        public static LifeBlockSimpleEntity Map(this LifeBlockSimpleDto dto)
        {
            return new LifeBlockSimpleEntity
            {
                Id = dto.Id,
                DevHeader = dto.DevHeader,
                Title = dto.Title,
                AreaName = dto.AreaName,
                SubwayStationName = dto.SubwayStationName,
                SubwayDistance = dto.SubwayDistance,
                MovementItem = dto.MovementItem,
                MovementTypeName = dto.MovementTypeName,
                Count = dto.Count,
                CostMax = dto.CostMax,
                CostMin = dto.CostMin,
                PriceMax = dto.PriceMax,
                PriceMin = dto.PriceMin,
                AreaAllMax = dto.AreaAllMax,
                AreaAllMin = dto.AreaAllMin,
                CompletionType = dto.CompletionType,
                Image = dto.Image
            };
        }

        /// <summary>
        /// The flat breakdown here is always tagged PropertyType.Flat, because no property type
        /// parameter exists. It is the same lazy sequence as in the full shape, so parsing is
        /// deferred until enumeration.
        /// </summary>
        public static LifeBlockCommercialEntity Map(this LifeBlockCommercialDto d)
        {
            return new LifeBlockCommercialEntity
            {
                Count = d.Count,
                Area = d.Area,
                AreaAllMax = d.AreaAllMax,
                AreaAllMin = d.AreaAllMin,
                CostMax = d.CostMax,
                CostMin = d.CostMin,
                MovementItem = d.MovementItem,
                MovementTypeName = d.MovementTypeName,
                SubwayDistance = d.SubwayDistance,
                SubwayStationName = d.SubwayStationName,
                Title = d.Title,
                ObjectTitle = d.ObjectTitle,
                DateCompletion = d.DateCompletion,
                DevHeader = d.DevHeader,
                FlatsParams = d.Flats.Map(PropertyType.Flat)
            };
        }
    }
}
