/*
 * Wraps a developer chosen on a filter screen as a removable chip labelled with the developer's
 * name; the base class keeps the entity and sends the chip's delete command to the owner.
 */
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// A chosen developer on a filter screen.
    /// </summary>
    public class SearchFilterDeveloperItemViewModel : SearchFilterRemovableItemViewModel<DeveloperEntity, SearchFilterDeveloperItemViewModel>
    {
        /// <summary>
        /// The entity must not be null, because its Name is read before the base constructor runs.
        /// </summary>
        public SearchFilterDeveloperItemViewModel(DeveloperEntity entity, IMvxCommand<SearchFilterDeveloperItemViewModel> deleteCommand)
            : base(entity, entity.Name, deleteCommand)
        {
        }
    }
}
