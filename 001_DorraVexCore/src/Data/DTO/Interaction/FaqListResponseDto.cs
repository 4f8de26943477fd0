/*
 * Envelope of an ErrorDto and a result that carries the sequence of FaqListDto entries under Faqs.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Interaction
{
    public class FaqListResponseDto
    {
        public ErrorDto Error { get; set; }

        public FaqListDtoResult Result { get; set; }
    }

    public class FaqListDtoResult
    {
        public IEnumerable<FaqListDto> Faqs { get; set; }
    }
}
