using System.Collections.Generic;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.LifeComplexes;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// The city whose complexes are offered, the complexes already chosen, and the filter screen
    /// they are chosen for: residential or commercial, and its property type.
    /// </summary>
    public class SelectLifeComplexesNavigationArgs
    {
        public int CityId { get; set; }

        public List<LifeComplexItemViewModel> SelectedComplexes { get; set; }

        public BuildingType LCsType { get; set; }

        public PropertyType PropType { get; set; }
    }
}
