using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Buildings
{
    /// <summary>
    /// Request body that carries a single id, sent as {"id": ...}.
    /// </summary>
    public class BaseRequestDto<T>
    {
        public BaseRequestDto(T id)
        {
            Id = id;
        }

        [JsonProperty("id")]
        public T Id { get; set; }
    }
}
