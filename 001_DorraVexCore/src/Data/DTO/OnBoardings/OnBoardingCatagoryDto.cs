/*
 * Binds an onboarding category's id and title from JSON.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.OnBoardings
{
    public class OnBoardingCatagoryDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
