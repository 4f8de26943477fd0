/*
 * Groups garage view models with two image links.
 */
using System.Collections.Generic;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;

namespace DorraVex.Core.Data.Entity.Parkings
{
    public class ParkingEntity
    {
        public IEnumerable<ParkingGroupViewModel> Garages { get; set; }

        public string ImageLinkFirst { get; set; }
        public string ImageLinkSecond { get; set; }
    }
}
