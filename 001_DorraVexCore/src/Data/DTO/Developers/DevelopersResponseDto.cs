/*
 * Envelope pairing an ErrorDto with a result that holds the developer sequence. Either part stays
 * null when its key is absent from the JSON.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Developers
{
    public class DevelopersResponseDto
    {
        public ErrorDto Error { get; set; }

        public DevelopersDtoResult Result { get; set; }
    }

    public class DevelopersDtoResult
    {
        public IEnumerable<DeveloperDto> Developers { get; set; }
    }
}
