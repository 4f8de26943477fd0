/*
 * Builds a picker list of MoreFiltersType values. Prepare stores the incoming selection and a
 * parkings flag. LoadSinglePageFeed then takes a slice of the enum's values and marks each item
 * selected when a prepared item has the same value. ResetCommand unchecks every item shown.
 * Prepare has to run before the feed loads, because both the slice and the preselection come from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace DorraVex.Core.ViewModels.MoreFilters
{
    public class SelectableMoreFilterItemViewModel : SelectableFeedItemViewModel<MoreFiltersType>
    {
        public SelectableMoreFilterItemViewModel(MoreFiltersType moreFiltersType, bool isSelected)
            : base(moreFiltersType, moreFiltersType.ToLocalizedString(), isSelected)
        {

        }
    }

    public class SelectMoreFiltersViewModel : SelectableFeedViewModel<SelectableMoreFilterItemViewModel>, IMvxViewModel<MoreFiltersNavigationArgs, List<SelectableMoreFilterItemViewModel>>
    {
        private bool _isForParkings;

        public SelectMoreFiltersViewModel() : base(false)
        {
            ResetCommand = new MvxCommand(Reset);
        }

        public override string Title => AppStrings.MoreFilters;

        public ICommand ResetCommand { get; }

        public void Prepare(MoreFiltersNavigationArgs parameter)
        {
            base.Prepare(parameter.SelectedItems);
            _isForParkings = parameter.IsForParkings;
        }

        protected override Task<IEnumerable<SelectableMoreFilterItemViewModel>> LoadSinglePageFeed()
        {
            // Enum.GetValues returns members in order of their underlying values. The non-parking
            // case therefore gets the first five members, and parkings get every member from the
            // sixth on. Adding or reordering members shifts which filters fall on each side.
            var moreFilters = _isForParkings 
                ? Enum
                    .GetValues(typeof(MoreFiltersType))
                    .OfType<MoreFiltersType>()
                    .Skip(5)
                : Enum
                    .GetValues(typeof(MoreFiltersType))
                    .OfType<MoreFiltersType>()
                    .Take(5);

            // This query is deferred. ToList below materialises it once for OriginalSource, and
            // enumerating the returned sequence again would build new item instances.
            var names = moreFilters
                .Select(type => new SelectableMoreFilterItemViewModel(type, SelectedItems.Any(vm => vm.Entity == type)));

            OriginalSource = names.ToList();
            return Task.FromResult((IEnumerable<SelectableMoreFilterItemViewModel>)names);

        }

        void Reset()
        {
            foreach (var item in ItemsCollection)
            {
                // Only the displayed ItemsCollection is changed. SelectedItems from Prepare is not
                // touched here.
                item.IsSelected = false;
            }
        }
    }
}
