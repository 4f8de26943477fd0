/*
 * Flat listing record for search results. The flat and floor images are Uri values, while cost,
 * area, coordinates and completion date are strings, so any numeric use needs parsing; entrance,
 * room count, floor and floors are long, and the status comes with an id and a color.
 */
using System;

namespace DorraVex.Core.Data.Entity
{
    public class FlatItemEntity 
    {
        public long Id { get; set; }

        public Uri FlatImage { get; set; }

        public Uri FloorImage { get; set; }

        public string CaseTitle { get; set; }

        public string ObjectTitle { get; set; }

        public long Entrance { get; set; }

        public bool IsStudio { get; set; }

        public long NumRooms { get; set; }

        public string Number { get; set; }

        public long Floor { get; set; }

        public long Floors { get; set; }

        public string TotalCost { get; set; }

        public string TotalCostBase { get; set; }

        public string Area { get; set; }

        public string Subway { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Stored as a string here, whereas AreaCenterEntity and MapViewObjectEntity hold
        /// coordinates as doubles.
        /// </summary>
        public string Latitude { get; set; }
        
        public string Longitude { get; set; }

        public string AreaAll { get; set; }

        public string AreaLiving { get; set; }

        public string AreaKitchen { get; set; }

        public string AreaHall { get; set; }

        public string DateCompletion { get; set; }

        public string CompletionType { get; set; }

        public string Status { get; set; }
        public string StatusId { get; set; }
        public string StatusColor { get; set; }
    }
}
