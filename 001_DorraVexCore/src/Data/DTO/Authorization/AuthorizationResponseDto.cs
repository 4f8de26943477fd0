using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Authorization
{
    /// <summary>
    /// Reply to a code request or a logout: the server's flag inside the shared envelope.
    /// </summary>
    public class AuthorizationResponseDto : BaseResponseDto<AuthorizationResultDto>
    {
    }

    public class AuthorizationResultDto
    {
        [JsonProperty("result")]
        public bool? Result { get; set; }
    }
}
