/*
 * Models the card_terms response. CardTermsResponseDto wraps CardTermsDto, which splits terms into
 * booking and dealing regulation lists of CardTermsItemDto entries.
 */
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public sealed class CardTermsDto
    {
        [JsonProperty("booking_regulations")]
        public List<CardTermsItemDto> BookingRegulations { get; set; }

        [JsonProperty("dealing_regulations")]
        public List<CardTermsItemDto> DealingRegulations { get; set; }
    }

    public sealed class CardTermsItemDto
    {
        /// <summary>
        /// Id, Name and Description have no attributes and bind by name, and Newtonsoft matches
        /// such names without regard to case when reading.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

    }

    public sealed class CardTermsResponseDto
    {
        [JsonProperty("card_terms")]
        public CardTermsDto CardTerms { get; set; }
    }

}
