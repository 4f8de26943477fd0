/*
 * Converts a developer DTO into a DeveloperEntity, copying only its id and name.
 */
using DorraVex.Core.Data.DTO.Developers;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.Data.Mappers
{
    public static class DeveloperMapper
    {
        public static DeveloperEntity Map(this DeveloperDto dto)
        {
            return new DeveloperEntity
            {
                Id = dto.Id,
                Name = dto.Name
            };
        }
    }
}
