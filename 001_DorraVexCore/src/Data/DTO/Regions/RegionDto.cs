/*
 * Holds a region id and name, bound by property name.
 */
namespace DorraVex.Core.Data.DTO.Regions
{
    public class RegionDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
