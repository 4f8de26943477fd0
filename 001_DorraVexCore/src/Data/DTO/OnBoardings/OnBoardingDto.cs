/*
 * Maps one onboarding item from JSON: its title, category, display window, a one-time flag, an
 * optional button with its colors, and an image link.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.OnBoardings
{
    public class OnBoardingDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
        
        [JsonProperty("one_show")]
        public bool OneShow { get; set; }

        [JsonProperty("category_id")]
        public int CategoryId { get; set; }

        [JsonProperty("category_title")]
        public string CategoryTitle { get; set; }

        /// <summary>
        /// Start and end are kept as raw strings; nothing here parses them.
        /// </summary>
        [JsonProperty("started_at")]
        public string StartedAt { get; set; }

        [JsonProperty("end_at")]
        public string EndAt { get; set; }

        /// <summary>
        /// ButtonVisible comes from "button_view"; the name, link and color fields that follow
        /// describe that button.
        /// </summary>
        [JsonProperty("button_view")]
        public bool ButtonVisible { get; set; }

        [JsonProperty("button_name")]
        public string ButtonText { get; set; }

        [JsonProperty("button_href")]
        public string ButtonLink { get; set; }

        [JsonProperty("button_color")]
        public string ButtonColor { get; set; }

        [JsonProperty("button_text_color")]
        public string ButtonTextColor { get; set; }

        [JsonProperty("bar_color")]
        public string BarColor { get; set; }

        /// <summary>
        /// CrossColor is read from the "x_color" key.
        /// </summary>
        [JsonProperty("x_color")]
        public string CrossColor { get; set; }

        [JsonProperty("image")]
        public string ImageUrl { get; set; }
    }
}
