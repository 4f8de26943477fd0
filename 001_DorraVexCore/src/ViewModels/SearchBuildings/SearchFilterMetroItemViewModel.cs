using MvvmCross.Commands;
using DorraVex.Core.Data.Entity;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// A chosen metro station on the filter screen.
    /// </summary>
    public class SearchFilterMetroItemViewModel : SearchFilterRemovableItemViewModel<MetroEntity, SearchFilterMetroItemViewModel>
    {
        public SearchFilterMetroItemViewModel(MetroEntity entity, IMvxCommand<SearchFilterMetroItemViewModel> deleteCommand)
            : base(entity, entity.Name, deleteCommand)
        {
        }
    }
}
