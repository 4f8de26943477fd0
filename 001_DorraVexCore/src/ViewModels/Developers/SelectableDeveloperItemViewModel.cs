/*
 * Wraps a DeveloperEntity as a selectable feed item, showing its Name, with the initial selection
 * set by the caller.
 */
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.ViewModels.Abstractions;


namespace DorraVex.Core.ViewModels.Developers
{
    public class SelectableDeveloperItemViewModel : SelectableFeedItemViewModel<DeveloperEntity>
    {
        public SelectableDeveloperItemViewModel(DeveloperEntity entity, bool isSelected)
            : base(entity, entity.Name, isSelected)
        { }
    }
}
