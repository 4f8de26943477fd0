namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// Outcome of sending a reservation request.
    /// </summary>
    public class ReservationResultEntity
    {
        public bool IsSuccess { get; set; }
        /// <summary>
        /// The server's message on success; may be null.
        /// </summary>
        public string SuccessMessage { get; set; }
        /// <summary>
        /// The server's error text; empty when it gave none.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
