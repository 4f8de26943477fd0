using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса запроса на бронирование квартиры
    /// </summary>
    public class ReservationRequestDto
    {
        [JsonProperty("flat_id")]
        public int FlatId { get; set; }

        /// <summary>
        /// 0 when the reservation is not tied to a saved client.
        /// </summary>
        [JsonProperty("client_id")]
        public int ClientId { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("patronymic")]
        public string Patronymic { get; set; }

        /// <summary>
        /// Dates are "yyyy-MM-dd", or an empty string when not given.
        /// </summary>
        [JsonProperty("birthday")]
        public string Birthday { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Passport keys as in the mortgage passport section.
        /// </summary>
        [JsonProperty("seria_doc")]
        public string SeriaDoc { get; set; }

        [JsonProperty("num_doc")]
        public string NumDoc { get; set; }

        [JsonProperty("issued_by")]
        public string IssuedBy { get; set; }

        [JsonProperty("date_ofIssue")]
        public string DateOfIssue { get; set; }

        [JsonProperty("kod_podrazd")]
        public string KodPodrazd { get; set; }

        [JsonProperty("adress_reg")]
        public string AddressReg { get; set; }

        [JsonProperty("adress_live")]
        public string AddressLive { get; set; }

        [JsonProperty("adress_match")]
        public bool AddressMatch { get; set; }

        /// <summary>
        /// "online" or "offline".
        /// </summary>
        [JsonProperty("payment_type")]
        public string PaymentType { get; set; }

        [JsonProperty("payment_form")]
        public string PaymentForm { get; set; }

        /// <summary>
        /// Document photos as Base64 data URIs.
        /// </summary>
        [JsonProperty("documents")]
        public string[] Documents { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Null when no credit manager was chosen.
        /// </summary>
        [JsonProperty("mik_id")]
        public string CreditManagerId { get; set; }
    }
}
