/*
 * Holds a full FAQ entry (id, question and answer), bound to JSON by property name.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class FaqDto
    {
        public int Id { get; set; }

        public string Question { get; set; }

        public string Answer { get; set; }
    }
}
