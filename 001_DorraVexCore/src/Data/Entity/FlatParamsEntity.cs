/*
 * One breakdown row of flat parameters: the RoomCounter, property type and building type it
 * applies to, its count, and minimum and maximum ranges for cost, price and total area.
 */
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Entity
{
    public class FlatParamsEntity
    {
        public RoomCounter FlatType { get; set; }
        public PropertyType PropertyType { get; set; }
        public BuildingType BuildingType { get; set; }
        public int Count { get; set; }
        public double CostMax { get; set; }
        public double CostMin { get; set; }
        public double PriceMax { get; set; }
        public double PriceMin { get; set; }
        public double AreaAllMax { get; set; }
        public double AreaAllMin { get; set; }
    }
}
