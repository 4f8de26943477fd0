/*
 * Wraps a region entity as a selectable feed item, using the region's name as its display text and
 * a caller-supplied initial selection state.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Regions
{
    public class RegionItemViewModel : SelectableFeedItemViewModel<RegionEntity>
    {
        #region Constructor

        public RegionItemViewModel(RegionEntity entity, bool isSelected)
            : base(entity, entity.Name, isSelected)
        {
        }

        #endregion Constructor
    }
}
