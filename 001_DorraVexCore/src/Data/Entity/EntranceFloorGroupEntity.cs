/*
 * Flat data for one entrance floor group: string ids for entrance, floor and structure, plus room
 * type, area, current and base cost, number, image, and a status with its id and RGB color string.
 */
namespace DorraVex.Core.Data.Entity
{
    public class EntranceFloorGroupEntity
    {
        public string EntranceId { get; set; }
        public string FloorId { get; set; }
        public string StructureId { get; set; }
        public string FloorPosition { get; set; }
        public string Id { get; set; }
        public string RoomType { get; set; }
        public double AreaAll { get; set; }
        public double TotalCost { get; set; }
        public double TotalCostBase { get; set; }
        public string Number { get; set; }
        public string Image { get; set; }
        public string Status { get; set; }
        public string StatusColorRgb { get; set; }
        public string StatusId { get; set; }
    }
}
