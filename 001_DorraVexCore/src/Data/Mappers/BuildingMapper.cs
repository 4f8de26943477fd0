/*
 * Turns building DTOs and id-to-name dictionaries into BuildingEntity objects.
 */
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using System.Collections.Generic;
using System.Linq;

namespace DorraVex.Core.Data.Mappers
{
	public static class BuildingMapper
	{
		public static BuildingEntity Map(this BuildingDto dto)
		{
			return new BuildingEntity
			{
				Id = dto.Id,
				Name = dto.Title,
				CompletionType = dto.CompletionType
			};
		}

		public static List<BuildingEntity> Map(Dictionary<string, string> buildings)
		{
			// Keys must be integer strings: {"12": "Tower"} maps to Id 12 and Name "Tower", while
			// a non-numeric key makes int.Parse throw.
			return buildings.Select(kvp => new BuildingEntity
			{
				Id = int.Parse(kvp.Key),
				Name = kvp.Value
			}).ToList();
		}
	}
}
