/*
 * Extension that copies an autocompletion item's Id and Name into a new entity, tagging it with
 * the type the caller passes.
 */
using System;
using static DorraVex.Core.Data.DTO.SearchResult.AutocompletionResponseDto;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.Data.Mappers
{
    public static class AutocompletionMapper
    {
        public static AutocompletionEntity Map(this AutocompletionItem dto, AutocompletionEntityType type)
        {
            return new AutocompletionEntity()
            {
                Id = dto.Id,
                Name = dto.Name,
                Type = type,
            };
        }
    }
}
