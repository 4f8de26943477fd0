/*
 * Wraps a chosen residential complex as a removable filter entry labelled with its Name. The
 * delete command it receives takes items of this same type, so the screen that owns the list
 * handles the removal.
 */
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.SearchBuildings;

namespace DorraVex.Core.ViewModels.LifeComplexes
{
    /// <summary>
    /// A chosen residential complex on the filter screen.
    /// </summary>
    public class SearchFilterLifeComplexItemViewModel : SearchFilterRemovableItemViewModel<LifeComplexEntity, SearchFilterLifeComplexItemViewModel>
    {
        public SearchFilterLifeComplexItemViewModel(LifeComplexEntity entity, IMvxCommand<SearchFilterLifeComplexItemViewModel> deleteCommand)
            : base(entity, entity.Name, deleteCommand)
        {
        }
    }
}
