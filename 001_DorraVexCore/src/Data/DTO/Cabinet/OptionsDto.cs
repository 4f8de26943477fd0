/*
 * Holds option lists. Stage is a map from keys to inner string maps, and deposit and pay type are
 * string arrays.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class OptionsDto
    {
        [JsonProperty("stage")]
        public IDictionary<string, IDictionary<string, string>> Stage { get; set; }

        [JsonProperty("deposit")]
        public string[] Deposit { get; set; }

        [JsonProperty("pay_type")]
        public string[] PayType { get; set; }
    }
}
