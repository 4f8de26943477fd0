using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Authorization
{
    /// <summary>
    /// Reply to a confirmed code: the agent and the session token that later requests send.
    /// </summary>
    public class ConfirmCodeResponseDto : BaseResponseDto<ConfirmCodeResultDto>
    {
    }

    public class ConfirmCodeResultDto
    {
        [JsonProperty("agent_id")]
        public string AgentId { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
