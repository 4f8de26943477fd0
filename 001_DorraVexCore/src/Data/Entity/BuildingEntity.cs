/*
 * Plain data holder for a building's numeric id, name and completion type text.
 */
namespace DorraVex.Core.Data.Entity
{
    public class BuildingEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string CompletionType { get; set; }
    } 
}
