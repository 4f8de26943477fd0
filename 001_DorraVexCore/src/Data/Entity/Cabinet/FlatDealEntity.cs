using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A flat or parking place of a deal; an id the server sent as non-numeric text is 0.
    /// </summary>
    public class FlatDealEntity
    {
        public int ObjectId { get; set; }
        public string ObjectTitle { get; set; }
        public int BuildingId { get; set; }
        public string BuildingTitle { get; set; }
        public int FlatId { get; set; }
        public string FlatNumber { get; set; }
        public PropertyType PropertyType { get; set; }
        public double Price { get; set; }
    }
}
