/*
 * Holds one garage's car places as view models, together with area, price, base price, lift and
 * floor, all kept as strings rather than numbers.
 */
using System.Collections.Generic;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;

namespace DorraVex.Core.Data.Entity.Parkings
{
    public class GarageEntity
    {
        public List<CarPlaceItemViewModel> CarPlaces { get; set; }

        public string Square { get; set; }
        public string Price { get; set; }
        public string PriceBase { get; set; }
        public string CarLift { get; set; }
        public string Floor { get; set; }
    }
}
