/*
 * Holds an interaction entry with an id, a name and a text body, bound to JSON by property name.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class InteractionDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }
    }
}
