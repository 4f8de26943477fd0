/*
 * Holds a life complex's numeric id and its display name.
 */
namespace DorraVex.Core.Data.Entity
{
    public class LifeComplexEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
