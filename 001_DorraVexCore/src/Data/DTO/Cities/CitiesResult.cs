using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Cities
{
    /// <summary>
    /// Dto class of the cities search response
    /// </summary>
    public class CitiesResponseDto
    {
        /// <summary>
        /// Error and Result share one envelope; Result may be null when Error is set.
        /// </summary>
        public ErrorDto Error { get; set; }
        public CitiesDtoResult Result { get; set; }
    }

    public class CitiesDtoResult
    {
        public IEnumerable<CityDto> Cities { get; set; }
    }
}
