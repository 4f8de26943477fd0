/*
 * Full bank program. It adds a bank id, a rate range, a minimum payment, a period, age bounds and
 * a maximum sum to the base id, name, rate and pay.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public class BankProgramDto : BaseBankProgramDto
    {
        /// <summary>
        /// Every added value is a string, BankId included, while BankDto.Id is an int. Matching a
        /// program to its bank therefore needs a conversion.
        /// </summary>
        [JsonProperty("bank_id")]
        public string BankId { get; set; }

        [JsonProperty("rate_rub_from")]
        public string RateRubFrom { get; set; }

        [JsonProperty("rate_rub_to")]
        public string RateRubTo { get; set; }

        [JsonProperty("min_pay")]
        public string MinPay { get; set; }

        /// <summary>
        /// Period has no attribute, so it binds by name. Newtonsoft matches names
        /// case-insensitively on read, so a key named period also fills it.
        /// </summary>
        public string Period { get; set; }

        [JsonProperty("age_min")]
        public string AgeMin { get; set; }

        [JsonProperty("age_max")]
        public string AgeMax { get; set; }

        [JsonProperty("max_summ")]
        public string MaxSumm { get; set; }
    }
}
