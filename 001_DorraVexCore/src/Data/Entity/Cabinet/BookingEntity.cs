using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Entity.Cabinet
{
    /// <summary>
    /// A flat, parking place or storage room in the booking history, the basket or the comparison
    /// list. History entries fill only the client, ids, titles, rooms, area, cost and status;
    /// costs and areas stay text as the server sent them.
    /// </summary>
    public class BookingEntity
    {
        public int Id { get; set; }
        /// <summary>
        /// Booking id; only a positive one can be deleted.
        /// </summary>
        public int? Bid { get; set; }
        public int ClientId { get; set; }
        public string ClientName { get; set; }
        public string ClientPhone { get; set; }
        public int ObjectId { get; set; }
        public int ExtObjectId { get; set; }
        public int FlatId { get; set; }
        public string BuildingTitle { get; set; }
        public string ObjectTitle { get; set; }
        public string Developer { get; set; }
        public PropertyType PropertyType { get; set; }
        public string FlatNumRooms { get; set; }
        public bool FlatStudio { get; set; }
        public string Number { get; set; }
        /// <summary>
        /// 0 when the server's value was missing or not a number.
        /// </summary>
        public int Entrance { get; set; }
        public int Floor { get; set; }
        public int Floors { get; set; }
        public string Area { get; set; }
        public string FlatAreaAll { get; set; }
        public string FlatAreaLiving { get; set; }
        public string FlatAreaKitchen { get; set; }
        public string FlatAreaHall { get; set; }
        public string CeilingHeight { get; set; }
        public string FlatTotalCost { get; set; }
        public string BuildingType { get; set; }
        public string Image { get; set; }
        public string FloorImage { get; set; }
        public string DateCompletion { get; set; }
        public string FlatCompletionType { get; set; }
        public string Status { get; set; }
        public string StatusId { get; set; }
        public string StatusColor { get; set; }
    }
}
