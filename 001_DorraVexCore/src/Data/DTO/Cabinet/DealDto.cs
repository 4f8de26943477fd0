/*
 * Summarises a deal: ids and client name, the flats involved, address, stage, status and
 * sub-status entries, a parsed date, the contract, payment and deposit details, and appointment
 * status. Status and SubStatus are arrays of status and colour pairs rather than single values.
 */
using System;
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class DealDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("flats")]
        public FlatDealDto[] Flats { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("stage")]
        public string Stage { get; set; }

        [JsonProperty("status")]
        public DealStatusDto[] Status { get; set; }

        [JsonProperty("sub_status")]
        public DealStatusDto[] SubStatus { get; set; }

        /// <summary>
        /// Parsed by ParseDateTimeConverter instead of Newtonsoft's default date handling. The
        /// property is a non-nullable DateTime.
        /// </summary>
        [JsonProperty("date")]
        [JsonConverter(typeof(ParseDateTimeConverter))]
        public DateTime Date { get; set; }

        [JsonProperty("contract")]
        public DealContractDto Contract { get; set; }

        [JsonProperty("pay_type")]
        public string PayType { get; set; }

        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("act")]
        public string Act { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }

        [JsonProperty("appointment_status")]
        public string AppointmentStatus { get; set; }
    }
}
