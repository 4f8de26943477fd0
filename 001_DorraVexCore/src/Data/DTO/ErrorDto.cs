using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO
{
    /// <summary>
    /// An error of the API: its code (105 ends the session, 401 an expired access token) and text.
    /// </summary>
    public class ErrorDto
    {
        [JsonProperty("code")]
        public int ErrorCode { get; set; }

        [JsonProperty("message")]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Reads only the error part of any response.
    /// </summary>
    public class ErrorResponseDto
    {
        [JsonProperty("error")]
        public ErrorDto Error { get; set; }
    }
}
