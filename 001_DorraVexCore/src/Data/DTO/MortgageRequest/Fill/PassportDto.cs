/*
 * Passport form section with a series, number, issuer, issue date, kod_podrazd, two addresses, an
 * inn and a snils, all as strings.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class PassportDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("seria_doc")]
        public string SeriaDoc { get; set; }

        [JsonProperty("num_doc")]
        public string NumDoc { get; set; }

        [JsonProperty("issued_by")]
        public string IssuedBy { get; set; }

        /// <summary>
        /// DateOfIssue is plain text under date_ofIssue, so no date format is enforced on read or
        /// write.
        /// </summary>
        [JsonProperty("date_ofIssue")]
        public string DateOfIssue { get; set; }

        [JsonProperty("kod_podrazd")]
        public string KodPodrazd { get; set; }

        /// <summary>
        /// AddressReg binds to adress_reg. ActualAdress binds to actual_adress, the same key that
        /// CoBorrowerDto uses.
        /// </summary>
        [JsonProperty("adress_reg")]
        public string AddressReg { get; set; }

        [JsonProperty("actual_adress")]
        public string ActualAdress { get; set; }

        [JsonProperty("inn")]
        public string Inn { get; set; }

        [JsonProperty("snils")]
        public string Snils { get; set; }
    }
}
