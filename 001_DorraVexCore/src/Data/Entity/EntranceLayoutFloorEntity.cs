/*
 * Flat data for a floor-based entrance layout; unlike EntranceLayoutFlatEntity it carries Floors
 * besides Floor, but no area or room type.
 */
namespace DorraVex.Core.Data.Entity
{
    public class EntranceLayoutFloorEntity
    {
        public int Id { get; set; }
        public double TotalCost { get; set; }
        public double TotalCostBase { get; set; }

        public string Number { get; set; }
        public int Floor { get; set; }
        public int Floors { get; set; }

        public string StatusId { get; set; }
        public string Status { get; set; }
        public string StatusColorRgb { get; set; }

        public string Section { get; set; }

        public string EntranceName { get; set; }
    }
}
