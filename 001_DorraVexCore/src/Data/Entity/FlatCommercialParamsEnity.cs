/*
 * Commercial flat summary: an item count with minimum and maximum values for cost and total area.
 */
namespace DorraVex.Core.Data.Entity
{
    public class FlatCommercialParamsEnity
    {
        public int Count { get; set; }
        public double CostMax { get; set; }
        public double CostMin { get; set; }
        public double AreaAllMax { get; set; }
        public double AreaAllMin { get; set; }
    }
}
