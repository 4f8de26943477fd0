using System;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A deal in the deals list. Of the server's status lists only the first status and the first
    /// sub-status are kept.
    /// </summary>
    public class DealEntity
    {
        public string Id { get; set; }
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public FlatDealEntity[] Flats { get; set; }
        public string Stage { get; set; }
        public string Status { get; set; }
        public string StatusColor { get; set; }
        public string SubStatus { get; set; }
        public string SubStatusColor { get; set; }
        public string Address { get; set; }
        public DealContractEntity Contract { get; set; }
        /// <summary>
        /// DateTime.MinValue when the server sent no readable date.
        /// </summary>
        public DateTime Date { get; set; }
        public string PayType { get; set; }
        public string Deposit { get; set; }
        public string Act { get; set; }
        public string Info { get; set; }
        public string AppointmentStatus { get; set; }
    }
}
