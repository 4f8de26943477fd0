using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.Developers
{
    /// <summary>
    /// Second level of the regulations tree; BookingRegulationInfoes starts empty, never null.
    /// </summary>
    public class BookingRegulationSubHeadEntity
    {
        public string SubHeader { get; set; }
        public List<BookingRegulationInfoEntity> BookingRegulationInfoes { get; set; } = new List<BookingRegulationInfoEntity>();
    }
}
