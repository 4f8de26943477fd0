/*
 * Holds a collection of region DTOs exposed under the name Areas.
 */
using System.Collections.Generic;

public class RegionsDtoResult
{
    public IEnumerable<DorraVex.Core.Data.DTO.Regions.RegionDto> Areas { get; set; }
}
