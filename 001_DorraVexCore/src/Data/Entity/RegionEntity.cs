/*
 * A region as a numeric id paired with its name.
 */
namespace DorraVex.Core.Data.Entity
{
    public class RegionEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
