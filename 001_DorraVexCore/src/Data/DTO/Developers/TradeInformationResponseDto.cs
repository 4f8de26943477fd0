/*
 * Two wrappers for TradeInformationDto that both use the property Trade: one holds a sequence of
 * items and the other holds a single item.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Developers
{
    public class TradeInformationListResponseDto
    {
        public IEnumerable<TradeInformationDto> Trade { get; set; }
    }

    public class TradeInformationResponseDto
    {
        public TradeInformationDto Trade { get; set; }
    }
}
