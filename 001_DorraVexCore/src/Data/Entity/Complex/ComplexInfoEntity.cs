using System.Collections.Generic;
using DorraVex.Core.ViewModels.SearchResults.Object;

namespace DorraVex.Core.Data.Entity.Complex
{
    /// <summary>
    /// Card of one flat, commercial premise, parking place or storage. Ids of the flat and its
    /// building, costs and areas stay strings as sent; ObjectId and StatusId are numbers.
    /// </summary>
    public class ComplexInfoEntity
    {
        public string Id { get; set; }
        public string BuildingId { get; set; }
        public int ObjectId { get; set; }
        public string BuildingTitle { get; set; }
        public string ObjectTitle { get; set; }
        public string Developer { get; set; }

        public string Address { get; set; }
        public string Subway { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public string Number { get; set; }
        public string Entrance { get; set; }
        public string Floor { get; set; }
        public string TotalFloors { get; set; }
        public string RoomType { get; set; }

        public string TotalCost { get; set; }
        public string TotalCostBase { get; set; }
        public string Commision { get; set; }
        public bool HasCommission { get; set; }
        public bool HasFinishAdditionalOrder { get; set; }

        public string Area { get; set; }
        public string AreaAll { get; set; }
        public string AreaHall { get; set; }
        public string AreaLiving { get; set; }
        public string AreaKitchen { get; set; }
        public string CeilingHeight { get; set; }
        public string CeilingHeightFrom { get; set; }
        public string CeilingHeightTo { get; set; }
        public string Balcony { get; set; }
        public string Finished { get; set; }
        public string Osi { get; set; }

        public string Image { get; set; }
        public List<string> Images { get; set; }
        public string FloorImage { get; set; }
        public string ViewWindow { get; set; }

        public bool IsAvailableOnlineBooking { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public string StatusColorRgb { get; set; }
        public string CompletionType { get; set; }

        public string ParkingType { get; set; }

        /// <summary>
        /// Display text: "Нет", or "Да, " with the lift price.
        /// </summary>
        public string CarLift { get; set; }

        public string BuildingPresentationUrl { get; set; }
        public string CommercialBuildingPresentationUrl { get; set; }

        public string[] Advantages { get; set; }
        public AdvantageFlatViewModel[] AdvantagesFlat { get; set; }

        public string DateKeys { get; set; }
        public string DateKeysInfo { get; set; }

        /// <summary>
        /// The key date followed by its note in brackets; either part alone when the other is
        /// empty, e.g. "4 кв. 2025 (после ввода дома)".
        /// </summary>
        public string DateKeysDisplay
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DateKeysInfo))
                {
                    return DateKeys;
                }

                return string.IsNullOrWhiteSpace(DateKeys) ? DateKeysInfo : $"{DateKeys} ({DateKeysInfo})";
            }
        }

        public MortgageShortInfoEntity[] TopMortgageOffers { get; set; }
    }
}
