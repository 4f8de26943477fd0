/*
 * Carries the full view of one deal. It has everything DealDto holds except address and
 * sub-status, plus client phone and email, a start date, a description, managers, bank
 * applications, the ecp block, signing date, time, type and address, and documents. It nests
 * FlatDealDto, DealStatusDto, ManagerDealDto, BankApplicationDto, DealContractDto and DealEcpDto,
 * so one JSON object fills the whole tree.
 */
using System;
using Newtonsoft.Json;
using DorraVex.Core.Converters.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class DealFullDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("client_phone")]
        public string ClientPhone { get; set; }

        [JsonProperty("client_email")]
        public string ClientEmail { get; set; }

        [JsonProperty("flats")]
        public FlatDealDto[] Flats { get; set; }

        [JsonProperty("stage")]
        public string Stage { get; set; }

        [JsonProperty("status")]
        public DealStatusDto[] Status { get; set; }

        /// <summary>
        /// Uses the same converter as DealDto.Date, so both types parse dates the same way.
        /// </summary>
        [JsonProperty("date")]
        [JsonConverter(typeof(ParseDateTimeConverter))]
        public DateTime Date { get; set; }

        /// <summary>
        /// Unlike Date, kept as raw text with no converter.
        /// </summary>
        [JsonProperty("date_start")]
        public string DateStart { get; set; }

        [JsonProperty("pay_type")]
        public string PayType { get; set; }

        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("act")]
        public string Act { get; set; }

        [JsonProperty("appointment_status")]
        public string AppointmentStatus { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// An array, even though its key is the singular manager.
        /// </summary>
        [JsonProperty("manager")]
        public ManagerDealDto[] Managers { get; set; }

        [JsonProperty("bank_application")]
        public BankApplicationDto[] BankApplications { get; set; }

        [JsonProperty("contract")]
        public DealContractDto Contract { get; set; }

        [JsonProperty("ecp")]
        public DealEcpDto Ecp { get; set; }

        [JsonProperty("signing_date")]
        public string SigningDate { get; set; }

        [JsonProperty("signing_time")]
        public string SigningTime { get; set; }

        [JsonProperty("signing_type")]
        public string SigningType { get; set; }

        [JsonProperty("signing_address")]
        public string SigningAddress { get; set; }

        /// <summary>
        /// A single string under docs, not a list.
        /// </summary>
        [JsonProperty("docs")]
        public string Documents { get; set; }
    }
}
