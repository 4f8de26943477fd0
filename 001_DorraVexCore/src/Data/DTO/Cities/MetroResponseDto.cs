using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Cities
{
    /// <summary>
    /// Dto class of the metro search response
    /// </summary>
    public class MetroResponseDto
    {
        /// <summary>
        /// Same error or result envelope as the city search reply.
        /// </summary>
        public ErrorDto Error { get; set; }
        public MetroDtoResult Result { get; set; }
    }

    public class MetroDtoResult
    {
        public IEnumerable<MetroDto> Metros { get; set; }
    }
}
