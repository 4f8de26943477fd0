using System.Net;

namespace DorraVex.Core.Data.DTO
{
    /// <summary>
    /// Outcome of a call: whether the transport succeeded and the HTTP status.
    /// </summary>
    public class ResponseDto
    {
        public bool IsSuccessful { get; set; }

        public HttpStatusCode StatusCode { get; set; }
    }

    /// <summary>
    /// Outcome of a call with its deserialized body.
    /// </summary>
    public class ResponseDto<T> : ResponseDto
    {
        public T Data { get; set; }
    }
}
