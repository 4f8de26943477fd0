/*
 * Holds a developer reference of an integer id and a name, bound to JSON by property name.
 */
namespace DorraVex.Core.Data.DTO.Developers
{
    public class DeveloperDto
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
