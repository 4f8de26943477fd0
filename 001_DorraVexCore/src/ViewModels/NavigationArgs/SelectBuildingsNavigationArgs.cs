using System.Collections.Generic;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.SearchApartments;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// One residential complex and its buildings: the buildings already chosen for the picker, or
    /// the buildings to list on the complex's composition screen.
    /// </summary>
    public class SelectBuildingsNavigationArgs
    {
        public int LifeComplexId { get; set; }

        public string LifeComplexName { get; set; }

        public List<SelectableBuildingItemViewModel> SelectedBuildings { get; set; }

        public BuildingType BuildingType { get; set; }

        public PropertyType PropertyType { get; set; }
    }
}
