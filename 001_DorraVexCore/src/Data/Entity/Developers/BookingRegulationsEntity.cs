using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// Booking regulations of a building: important notes and a tree of heads, sub-heads and rule
    /// rows. Heads starts empty, never null.
    /// </summary>
    public class BookingRegulationsEntity
    {
        public List<string> Important { get; set; }
        public List<BookingRegulationHeadEntity> Heads { get; set; } = new List<BookingRegulationHeadEntity>();
    }
}
