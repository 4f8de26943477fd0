/*
 * Wraps a region chosen on the filter screen as a removable chip labelled with the region's name;
 * the base class keeps the entity and sends the chip's delete command to the owner.
 */
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// A chosen region on the filter screen.
    /// </summary>
    public class SearchFilterRegionsItemViewModel : SearchFilterRemovableItemViewModel<RegionEntity, SearchFilterRegionsItemViewModel>
    {
        /// <summary>
        /// The entity must not be null, because its Name is read for the label.
        /// </summary>
        public SearchFilterRegionsItemViewModel(RegionEntity entity, IMvxCommand<SearchFilterRegionsItemViewModel> deleteCommand)
            : base(entity, entity.Name, deleteCommand)
        {
        }
    }
}
