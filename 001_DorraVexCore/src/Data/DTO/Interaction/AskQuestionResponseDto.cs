/*
 * Envelope of an ErrorDto and a result whose bool Question reports the outcome. Question is also
 * false when its key is missing.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class AskQuestionResponseDto
    {
        public ErrorDto Error { get; set; }

        public AskQuestionDtoResult Result { get; set; }
    }

    public class AskQuestionDtoResult
    {
        public bool Question { get; set; }
    }
}
