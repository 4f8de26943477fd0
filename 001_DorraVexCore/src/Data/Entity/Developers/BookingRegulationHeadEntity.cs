using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// Top level of the regulations tree; SubHeads starts empty, never null.
    /// </summary>
    public class BookingRegulationHeadEntity
    {
        public string Header { get; set; }
        public List<BookingRegulationSubHeadEntity> SubHeads { get; set; } = new List<BookingRegulationSubHeadEntity>();
    }
}
