/*
 * Plain data holder that adds a city's id and name to the coordinates inherited from
 * CoordinatesEntity.
 */
using DorraVex.Core.Data.Entity.Map;

namespace DorraVex.Core.Data.Entity
{
    public class CityEntity : CoordinatesEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
