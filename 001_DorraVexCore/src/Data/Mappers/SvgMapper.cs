using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    /// <summary>
    /// Map overlays; the bottom right corner is not kept, since the entity has none.
    /// </summary>
    public static class SvgMapper
    {
        public static SvgEntity Map(this SvgResultDto dto)
        {
            return new SvgEntity
            {
                ObjectId = dto.ObjectId,
                File = dto.File,
                TopLeftLon = dto.TopLeftLon,
                TopLeftLat = dto.TopLeftLat,
                BottomLeftLon = dto.BottomLeftLon,
                BottomLeftLat = dto.BottomLeftLat,
                TopRightLon = dto.TopRightLon,
                TopRightLat = dto.TopRightLat
            };
        }
    }
}
