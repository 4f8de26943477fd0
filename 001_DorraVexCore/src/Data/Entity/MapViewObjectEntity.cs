/*
 * A map marker object with a title, double coordinates, an item count and integer minimum and
 * maximum cost.
 */
namespace DorraVex.Core.Data.Entity
{
    public class MapViewObjectEntity
    {
        public string Title { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int Count { get; set; }
        public int CostMax { get; set; }
        public int CostMin { get; set; }
    }
}
