/*
 * Credit terms form section. It covers the city, target, cost and sum, subsidy and maternal
 * capital with their amounts, bank, program, insurance choices, return method and payment date.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class CreditDataDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("target")]
        public string Target { get; set; }

        /// <summary>
        /// Cost, Sum, SubsidySum and MaternalSum are strings, so whatever text was entered is
        /// passed on without numeric checks here.
        /// </summary>
        [JsonProperty("cost")]
        public string Cost { get; set; }

        [JsonProperty("sum")]
        public string Sum { get; set; }

        /// <summary>
        /// Subsidy, MaternalCapital and the later int fields default to 0 when their keys are
        /// absent. A missing value therefore cannot be told apart from an explicit 0.
        /// </summary>
        [JsonProperty("subsidy")]
        public int Subsidy{ get; set; }

        [JsonProperty("subsidy_sum")]
        public string SubsidySum { get; set; }

        [JsonProperty("maternal_capital")]
        public int MaternalCapital { get; set; }

        [JsonProperty("maternal_sum")]
        public string MaternalSum{ get; set; }

        /// <summary>
        /// Bank and Program are ints, while BankProgramDto.BankId is a string.
        /// </summary>
        [JsonProperty("bank")]
        public int Bank { get; set; }

        [JsonProperty("program")]
        public int Program { get; set; }

        [JsonProperty("insurance_life")]
        public int InsuranceLife { get; set; }

        [JsonProperty("insurance_property")]
        public int InsuranceProperty { get; set; }

        [JsonProperty("return_method")]
        public int ReturnMethod { get; set; }

        [JsonProperty("payment_date")]
        public int PaymentDate { get; set; }
    }
}
