/*
 * Lets the user pick a metro distance and a ByFoot flag, then closes with the choice as a (byFoot,
 * distance) tuple. Prepare takes the current filter, and the feed loads distances and pre-selects
 * the one matching it. Selecting an item closes the screen at once. Reset clears the selection and
 * marks the filter's distance as -1, which CloseAsync treats as having no prior value.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters.MetroDistance
{
    public class MetroDistanceViewModel : SelectableFeedViewModel<SelectableFeedItemViewModel>, IMvxViewModel<MetroDistanceNavigationArgs, Tuple<bool, string>>, IMvxViewModel<MetroDistanceNavigationArgs>, IMvxViewModelResult<Tuple<bool, string>>
    {
        private bool _byFoot;

        public override string Title => "Расстояние до метро";

        public bool ByFoot
        {
            get => _byFoot;
            set
            {
                // Any change of movement type, even to the same value, deselects every distance.
                SetProperty(ref _byFoot, value);
                foreach (var item in ItemsCollection)
                {
                    item.IsSelected = false;
                }
            }
        }

        public ICommand ResetCommand { get; }

        public override async Task CloseAsync()
        {
            // With -1, whether from Reset or from the caller, the result is ByFoot plus the first
            // word of the selected item's Text, or null when nothing is selected. A Text whose
            // first word is "15" yields "15".
            if (_parameter.MetroDistance == -1)
                await NavigationService.Close(this,
                    new Tuple<bool, string>(ByFoot,
                        ItemsCollection.FirstOrDefault(item => item.IsSelected)?.Text.Split(' ')[0]));
            else
            {
                // With a prior distance and no selection, the caller's original movement type and
                // distance are returned unchanged, ignoring any ByFoot change.
                if (!ItemsCollection.Any(item => item.IsSelected))
                    await NavigationService.Close(this,
                        new Tuple<bool, string>(_parameter.MetroMovementType == "пешком",
                            _parameter.MetroDistance.ToString()));
                else
                    await NavigationService.Close(this,
                        new Tuple<bool, string>(ByFoot,
                            ItemsCollection.FirstOrDefault(item => item.IsSelected)?.Text.Split(' ')[0]));
            }
        }

        public MetroDistanceViewModel() : base(isSingleItemSelectable: false)
        {
            ResetCommand = new MvxCommand(Reset);
        }

        protected override async Task OnItemSelectedAsync(SelectableFeedItemViewModel item)
        {
            // A tap on an already selected item keeps it selected; the base item select, which
            // would toggle it, is not called.
            if (!item.IsSelected)
            {
                item.IsSelected = true;
                foreach (var item1 in ItemsCollection)
                    if (item1 != item)
                        item1.IsSelected = false;
            }

            SelectedItems = new List<SelectableFeedItemViewModel> { item };
            await CloseAsync();
        }

        protected override async Task<IEnumerable<SelectableFeedItemViewModel>>
            LoadSinglePageFeed()
        {
            // Each distance becomes an item whose text comes from the three count-form templates,
            // and the one equal to the incoming distance starts selected. The full list is also
            // kept in OriginalSource.
            var metroDistances = (await Mvx.IoCProvider.Resolve<ISearchObjectsManager>().GetMetroDistances()).Select(
                    item => new SelectableFeedItemViewModel(PropertyEndingsTitleHelper.GetSomethingForm(item,
                            AppStrings.MinutesCountTemplate, AppStrings.MinuteCountTemplate,
                            AppStrings.MinutesCountFewTemplate),
                        item == _selected))
                .ToList();
            OriginalSource = metroDistances;
            return metroDistances;
        }


        private MetroDistanceNavigationArgs _parameter;

        public void Prepare(MetroDistanceNavigationArgs parameter)
        {
            // A null or empty movement type counts the same as "пешком".
            ByFoot = parameter.MetroMovementType == "пешком" || parameter.MetroMovementType.IsNullOrEmpty();
            _selected = parameter.MetroDistance;
            _parameter = parameter;
        }

        private int _selected;

        private void Reset()
        {
            foreach (var item1 in ItemsCollection)
            {
                item1.IsSelected = false;
            }

            // Writes into the navigation args object itself, which sends the next CloseAsync down
            // its -1 branch.
            _parameter.MetroDistance = -1;
        }
    }
}
