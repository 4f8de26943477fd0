/*
 * One flat in an entrance layout list, with integer id and floor, section and entrance name,
 * current and base cost, total area, room type, and status with its color.
 */
namespace DorraVex.Core.Data.Entity
{
    public class EntranceLayoutFlatEntity
    {
        public int Id { get; set; }
        public double TotalCost { get; set; }
        public double TotalCostBase { get; set; }

        public string Number { get; set; }
        public string Section { get; set; }
        public int Floor { get; set; }

        public string StatusId { get; set; }
        public string Status { get; set; }
        public string StatusColorRgb { get; set; }

        public double AreaAll { get; set; }
        public string RoomType { get; set; }

        public string EntranceName { get; set; }
    }
}
