/*
 * FAQ list entry with an id and a question only; it lacks the Answer that FaqDto adds.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class FaqListDto
    {
        public int Id { get; set; }

        public string Question { get; set; }
    }
}
