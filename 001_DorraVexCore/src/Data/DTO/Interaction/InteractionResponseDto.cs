/*
 * Envelope of an ErrorDto and a result that carries a single InteractionDto under Interaction.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class InteractionResponseDto
    {
        public ErrorDto Error { get; set; }

        public InteractionDtoResult Result { get; set; }
    }

    public class InteractionDtoResult
    {
        public InteractionDto Interaction { get; set; }
    }
}
