using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity
{
    /// <summary>
    /// One group in an entrance layout that shares a grouping value, layout image, area and room
    /// type; Flats lists its EntranceLayoutFloorEntity members, and Section is paired with a
    /// HasSections flag.
    /// </summary>
    public class EntranceLayoutGroupEntity
    {
        public string Id { get; set; }
        public string StructureId { get; set; }
        public string EntranceName { get; set; }

        public string GroupingValue { get; set; }
        public string LayoutImage { get; set; }

        public double AreaAll { get; set; }
        public string RoomType { get; set; }

        public bool HasSections { get; set; }
        public string Section { get; set; }

        public List<EntranceLayoutFloorEntity> Flats { get; set; }
    }
}
