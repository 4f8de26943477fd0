/*
 * Builds the booking request body: the flat's integer id, the agent and client names and phones,
 * and a free-text message, each under the snake_case key named in its attribute.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Booking
{
    public class ComplexSendReservastionRequestDto
    {
        [JsonProperty("flat_id")]
        public int FlatId { get; set; }

        [JsonProperty("agent_name")]
        public string AgentName { get; set; }

        [JsonProperty("agent_phone")]
        public string AgentPhone { get; set; }
        
        [JsonProperty("client_name")]
        public string ClientName { get; set; }
        
        [JsonProperty("client_phone")]
        public string ClientPhone { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
