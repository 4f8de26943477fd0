using System;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A reservation request for a flat; also kept as the draft of the reservation form.
    /// </summary>
    public class ReservationEntity
    {
        public int FlatId { get; set; }
        /// <summary>
        /// 0 when no client of the agent was chosen.
        /// </summary>
        public int ClientId { get; set; }
        public string Surname { get; set; }
        public string Name { get; set; }
        public string Patronymic { get; set; }
        public string Sex { get; set; }
        public DateTime? Birthday { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string SeriaDoc { get; set; }
        public string NumDoc { get; set; }
        public string IssuedBy { get; set; }
        public DateTime? DateOfIssue { get; set; }
        public string KodPodrazd { get; set; }
        public string AddressReg { get; set; }
        public string AddressLive { get; set; }
        /// <summary>
        /// True when the client lives at the registration address.
        /// </summary>
        public bool AddressMatch { get; set; }
        /// <summary>
        /// "online" or "offline".
        /// </summary>
        public string ReservationType { get; set; }
        public string PaymentForm { get; set; }
        /// <summary>
        /// Photos of the documents: Base64 data URIs when sent, file paths in the draft.
        /// </summary>
        public string[] Documents { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Null when no credit manager was chosen.
        /// </summary>
        public CreditManagerEntity CreditManager { get; set; }
        public bool IsAvailableOnlineBooking { get; set; }
    }
}
