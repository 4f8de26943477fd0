using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.SearchApartments;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// A building in the single-choice booking picker; it starts unselected.
    /// </summary>
    public class BuildingItemViewModel : SelectableBuildingItemViewModel
    {
        public BuildingItemViewModel(BuildingEntity entity) : base(entity, false)
        {
        }
    }
}
