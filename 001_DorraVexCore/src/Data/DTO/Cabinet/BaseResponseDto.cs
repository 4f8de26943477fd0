namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Базовый dto класс cabinet ответа
    /// </summary>
    public class BaseResponseDto
    {
        /// <summary>
        /// Bound case-insensitively from "status" and "message".
        /// </summary>
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
