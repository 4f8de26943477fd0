/*
 * Generic id and name pair, read from the capitalized keys Id and Name.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class DirectoryDto
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
