using MvvmCross.Commands;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.ViewModels.SearchBuildings
{
    /// <summary>
    /// A chosen additional filter, labelled with the same localized text as in the picker, so the
    /// two lists compare by name.
    /// </summary>
    public class SearchFilterMoreFilterItemViewModel : SearchFilterRemovableItemViewModel<MoreFiltersType, SearchFilterMoreFilterItemViewModel>
    {
        public SearchFilterMoreFilterItemViewModel(MoreFiltersType moreFiltersType, IMvxCommand<SearchFilterMoreFilterItemViewModel> deleteCommand)
            : base(moreFiltersType, moreFiltersType.ToLocalizedString(), deleteCommand)
        {
        }

        public MoreFiltersType MoreFiltersType => Entity;
    }
}
