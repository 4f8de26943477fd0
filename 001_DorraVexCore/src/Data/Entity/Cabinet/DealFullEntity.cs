using System;
using DorraVex.Core.Data.DTO.Cabinet;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// One deal with its client's contacts, managers, bank applications, e-signature and signing
    /// details; statuses, managers, bank applications and e-signature are kept as the server sent
    /// them.
    /// </summary>
    public class DealFullEntity
    {
        public string Id { get; set; }
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public string ClientEmail { get; set; }
        public string ClientPhone { get; set; }
        public FlatDealEntity[] Flats { get; set; }
        public string Stage { get; set; }
        public DealStatusDto[] Status { get; set; }
        /// <summary>
        /// DateTime.MinValue when the server sent no readable date.
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Start of the booking, as the server's text.
        /// </summary>
        public string BookingFrom { get; set; }
        public string PayType { get; set; }
        public string Deposit { get; set; }
        public string Act { get; set; }
        public string AppointmentStatus { get; set; }
        public string Info { get; set; }
        public string Description { get; set; }
        public ManagerDealDto[] Managers { get; set; }
        public BankApplicationDto[] BankApplications { get; set; }
        public DealContractEntity Contract { get; set; }
        public DealEcpDto Ecp { get; set; }
        public string SigningDate { get; set; }
        public string SigningTime { get; set; }
        public string SigningType { get; set; }
        public string SigningAddress { get; set; }
        /// <summary>
        /// Link to the deal's documents.
        /// </summary>
        public string Documents { get; set; }
    }
}
