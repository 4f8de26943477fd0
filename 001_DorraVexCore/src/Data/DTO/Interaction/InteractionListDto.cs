/*
 * Interaction list entry with an id and a name, without the Text that InteractionDto carries.
 */
namespace DorraVex.Core.Data.DTO.Interaction
{
    public class InteractionListDto
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
