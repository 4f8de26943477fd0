/*
 * Envelope of an ErrorDto and a result that holds InteractionListDto entries under the singular
 * property Interaction. A JSON array bound to that property is read as the sequence.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Interaction
{
    public class InteractionListResponseDto
    {
        public ErrorDto Error { get; set; }

        public InteractionListDtoResult Result { get; set; }
    }

    public class InteractionListDtoResult
    {
        public IEnumerable<InteractionListDto> Interaction { get; set; }
    }
}
