/*
 * Holds what a map page shows for one apartment. Prepare copies the navigation arguments' label
 * and address into read-only properties. It also builds a coordinates entity from their longitude
 * and latitude.
 */
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;

namespace DorraVex.Core.ViewModels.Maps
{
    public class AppartmentMapViewModel : BasePageModel<AppartmentOnMapAgrs>
    {
        public AppartmentMapViewModel()
        {
        }

        public string Label { get; private set; }
        public string AppartmentTitle { get; private set; }
        public CoordinatesEntity AppartmentLocation { get; set; }

        public override void Prepare(AppartmentOnMapAgrs par)
        {
            this.Label = par.Label;
            // Every Prepare call creates a new coordinates object, replacing any earlier location.
            this.AppartmentLocation = new CoordinatesEntity { Longitude = par.Longitude, Latitude = par.Latitude };
            AppartmentTitle = par.Address;
        }
    }
}
