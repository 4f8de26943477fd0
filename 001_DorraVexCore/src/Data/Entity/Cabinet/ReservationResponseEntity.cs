using DorraVex.Core.Data.Entity.Recents;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A reservation request the agent has sent, with its status and the developer's manager.
    /// </summary>
    public class ReservationResponseEntity
    {
        public int Id { get; set; }
        public string Status { get; set; }
        public int ClientId { get; set; }
        public string ClientName { get; set; }
        public string ClientPhone { get; set; }
        public string Manager { get; set; }
        public string ManagerPhone { get; set; }
        public string ManagerComment { get; set; }
        public RecentFlatEntity Flat { get; set; }
    }
}
