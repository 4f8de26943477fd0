/*
 * Holds a life complex entry of an integer id and a name, bound to JSON by property name.
 */
namespace DorraVex.Core.Data.DTO.LifeComplexes
{
    public class LifeComplexDto
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
