/*
 * Snapshot of one flat for a recents list, carrying its own identifiers along with the titles of
 * its building and object. Identifiers are strings, Floor is an int, costs and area are doubles,
 * and the floor count Floors is text.
 */
namespace DorraVex.Core.Data.Entity.Recents
{
    public class RecentFlatEntity
    {
        public string Id { get; set; }
        public string BuildingId { get; set; }
        public string BuildingTitle { get; set; }
        public string ObjectId { get; set; }
        public string ObjectTitle { get; set; }
        public string DevHeader { get; set; }
        public string Entrance { get; set; }
        public int Floor { get; set; }
        public string Floors { get; set; }
        public bool IsStudio { get; set; }
        public string NumRooms { get; set; }
        public double TotalCost { get; set; }
        public string Number { get; set; }
        public double TotalCostBase { get; set; }
        public double AreaAll { get; set; }
        public string DateCompletion { get; set; }
        public string CompletionType { get; set; }
        public string Image { get; set; }
        public string FloorImage { get; set; }
        public string Status { get; set; }
        public string StatusId { get; set; }
        public string StatusColor { get; set; }
    }
}
