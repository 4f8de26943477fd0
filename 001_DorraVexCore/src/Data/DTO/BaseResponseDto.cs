using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO
{
    /// <summary>
    /// The API's envelope: the result, or the error when the call failed.
    /// </summary>
    public class BaseResponseDto<T>
    {
        [JsonProperty("result")]
        public T Result { get; set; }

        [JsonProperty("error")]
        public ErrorDto Error { get; set; }
    }
}
