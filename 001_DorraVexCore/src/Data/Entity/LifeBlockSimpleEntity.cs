/*
 * Compact life block record for simple search lists. It holds an image, a subway color as both
 * name and hex, an int Count and ViewCount, cost, price and area ranges, and completion as a pair
 * of minimum and maximum date strings.
 */
namespace DorraVex.Core.Data.Entity
{
    public class LifeBlockSimpleEntity
    {
        public string Id { get; set; }

        public string DevHeader { get; set; }

        public string Title { get; set; }

        public string Image { get; set; }

        public string AreaName { get; set; }

        public string SubwayColor { get; set; }

        public string SubwayColorHex { get; set; }

        public string SubwayStationName { get; set; }

        public string SubwayDistance { get; set; }

        public string MovementItem { get; set; }

        public string MovementTypeName { get; set; }

        public int Count { get; set; }

        public double CostMax { get; set; }

        public double CostMin { get; set; }

        public double PriceMax { get; set; }

        public double PriceMin { get; set; }

        public double AreaAllMax { get; set; }

        public double AreaAllMin { get; set; }

        /// <summary>
        /// Both completion bounds are strings, so they must be parsed before they can be ordered.
        /// </summary>
        public string DateCompletionMin { get; set; }

        public string DateCompletionMax { get; set; }

        public string CompletionType { get; set; }

        public int ViewCount { get; set; }
    }
}
