/*
 * Converts a finishings response into an entity holding two lists, descriptions and finishings.
 * Each element goes through the matching overload, which copies its title plus its description or
 * photo. Both source collections must be non-null, because Select throws on null.
 */
using System.Linq;

using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class FinishMapper
    {
        public static FinishingsEntity Map(this FinishingsResponseDto dto) => new FinishingsEntity
        {
            Descriptions = dto.Descriptions.Select(d => d.Map()).ToList(),
            Finishings = dto.Finishings.Select(f => f.Map()).ToList()
        };

        public static FinishDescriptionEntity Map(this FinishDescriptionDto dto) => new FinishDescriptionEntity
        {
            Description = dto.Description,
            Title = dto.Title
        };

        public static FinishingEntity Map(this FinishingDto dto) => new FinishingEntity
        {
            Photo = dto.Photo,
            Title = dto.Title
        };
    }
}
