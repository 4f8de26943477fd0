/*
 * Defines an offer record and two response envelopes, one for a single offer and one for a list.
 * Each envelope pairs an ErrorDto with a result object, so the payload sits two levels down, under
 * Result.Offer or Result.Offers, beside the error.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Developers
{
    /// <summary>
    /// Dto class of the offer details response
    /// </summary>
    public class OfferDto
    {
        public int Id { get; set; }

        [JsonProperty("developer_id")]
        public int? DeveloperId { get; set; }

        [JsonProperty("developer_name")]
        public string DeveloperName { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("preview_description")]
        public string PreviewDescription { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("description_text")]
        public string DescriptionText { get; set; }

        [JsonProperty("image")]
        public string OfferImage { get; set; }

        [JsonProperty("orginizer_logo")]
        public string OrginizerLogo { get; set; }

        /// <summary>
        /// Nullable, so an offer without a start or end date keeps null. Newtonsoft parses the date
        /// strings here with no custom converter.
        /// </summary>
        [JsonProperty("date_start")]
        public DateTime? DateStart { get; set; }

        [JsonProperty("date_end")]
        public DateTime? DateEnd { get; set; }
    }

    /// <summary>
    /// Dto class of the offers details response
    /// </summary>
    public class OfferResponseDto
    {
        public ErrorDto Error { get; set; }
        /// <summary>
        /// Null unless the reply carries a result object, so check it before reading Offer.
        /// </summary>
        public OfferDtoResult Result { get; set; }
    }

    public class OfferDtoResult
    {
        public OfferDto Offer { get; set; }
    }

    /// <summary>
    /// Dto class of the offers details response
    /// </summary>
    public class OffersResponseDto
    {
        public ErrorDto Error { get; set; }
        public OffersDtoResult Result { get; set; }
    }

    public class OffersDtoResult
    {
        /// <summary>
        /// Exposed as IEnumerable, so enumerate or copy it rather than indexing it.
        /// </summary>
        public IEnumerable<OfferDto> Offers { get; set; }
    }
}
