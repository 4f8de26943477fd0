/*
 * Envelope of an ErrorDto and a result that carries one FaqDto.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class FaqResponseDto
    {
        public ErrorDto Error { get; set; }

        public FaqDtoResult Result { get; set; }
    }

    public class FaqDtoResult
    {
        public FaqDto Faq { get; set; }
    }
}
