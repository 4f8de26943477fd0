/*
 * Presents the sort options for one screen, preselects the current choice and hands the picked
 * option back to the caller that navigated here. One of the two Prepare overloads runs first and
 * stores the incoming selection and a screen-type number. LoadSinglePageFeed then asks
 * ISearchObjectsManager for that screen's options and trims them by screen type. Picking an option
 * either selects it or, if it is already selected, flips its direction. An analytics event is
 * reported for screen types 1 and 2, and the view model then closes with the selected data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;

namespace DorraVex.Core.ViewModels.SearchResults.Sort
{
    public class SortViewModel : SelectableFeedViewModel<SortItemViewModel>,
        IMvxViewModel<SortNavigationArgs, List<SortItemViewModel>>
    {
        public override string Title => AppStrings.Sort;

        /// <summary>
        /// Sort field carried over from the caller; the loaded item with this entity starts out
        /// selected.
        /// </summary>
        private Data.Enums.SortType _selectedType;

        /// <summary>
        /// Screen-type number from the caller. It decides which options the manager returns, which
        /// of them are removed afterwards and which analytics events fire.
        /// </summary>
        private int _sortScreenType;


        private readonly ISearchObjectsManager _searchObjectsManager;

        public SortViewModel(ISearchObjectsManager searchObjectsManager) : base(true, null)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        protected override async Task<IEnumerable<SortItemViewModel>> LoadSinglePageFeed()
        {
            var loadSortParams = await _searchObjectsManager.GetSortParams(_sortScreenType);

            var items = new List<SortItemViewModel>();
            // Each tuple from the manager becomes an item with its SortType (Item1) and title
            // (Item2), ascending and unselected.
            loadSortParams.ForEach(type => items.Add(new SortItemViewModel(type.Item1, type.Item2, true, false)));

            // Screen type 3 drops the completion-date option, and type 5 also drops the floor
            // option. If an option is absent, FirstOrDefault yields null and Remove finds nothing
            // to remove.
            if (_sortScreenType == 3)
            {
                items.Remove(items.FirstOrDefault(i=>i.Entity== Data.Enums.SortType.DateCompletion));
            }

            if (_sortScreenType == 5)
            {
                items.Remove(items.FirstOrDefault(i=>i.Entity== Data.Enums.SortType.DateCompletion));
                items.Remove(items.FirstOrDefault(i=>i.Entity== Data.Enums.SortType.Floor));
            }

            // The previously chosen sort is marked selected and takes the direction of the first
            // incoming selection, so reopening the screen shows the same field and order.
            var item = items.FirstOrDefault(i => i.Entity == _selectedType);
            if (item.IsNotNull())
            {
                item.IsSelected = true;
                item.Ascension = (bool) SelectedItems.FirstOrDefault()?.Ascension;
            }
            
            OriginalSource = items;
            return items;
        }

        protected override async Task OnItemSelectedAsync(SortItemViewModel item)
        {
            // Tapping an unselected item makes it the only selected one and keeps its current
            // direction; tapping the selected item flips its direction. Example: Price selected
            // ascending and tapped again becomes descending, and on screen type 2 it reports the
            // PriceDEC event.
            if (!item.IsSelected)
            {
                item.IsSelected = true;
                foreach (var sortItemViewModel in ItemsCollection)
                {
                    if (sortItemViewModel != item)
                    {
                        sortItemViewModel.IsSelected = false;
                    }
                }
            }
            else
            {
                item.Ascension = !item.Ascension;
            }

            // Screen type 1 reports only price and completion-date choices, screen type 2 also
            // reports area, and other screen types report nothing. The analytics service is
            // resolved from the IoC container on each report.
            if (_sortScreenType == 1)
            {
                if (item.Entity == Data.Enums.SortType.Price)
                {
                    if (item.Ascension)
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_corpuses_sorttype_PriceINC");
                    }
                    else
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_corpuses_sorttype_PriceDEC");
                    }
                }

                if (item.Entity == Data.Enums.SortType.DateCompletion)
                {
                    if (item.Ascension)
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_corpuses_sorttype_DateINC");
                    }
                    else
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_corpuses_sorttype_DateDEC");
                    }
                }
            }

            if (_sortScreenType == 2)
            {
                if (item.Entity == Data.Enums.SortType.Price)
                {
                    if (item.Ascension)
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_flats_sorttype_PriceINC");
                    }
                    else
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_flats_sorttype_PriceDEC");
                    }
                }

                if (item.Entity == Data.Enums.SortType.DateCompletion)
                {
                    if (item.Ascension)
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_flats_sorttype_DateINC");
                    }
                    else
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_flats_sorttype_DateDEC");
                    }
                }

                if (item.Entity == Data.Enums.SortType.Area)
                {
                    if (item.Ascension)
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_flats_sorttype_AreaM2INC");
                    }
                    else
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>()
                            .Report("page_flatgraphy_tab_flats_sorttype_AreaM2DEC");
                    }
                }
            }
            
            // Runs after every tap, returning the selection to the caller.
            await CloseWithSelectedDataCommand.ExecuteAsync();
        }

        /// <summary>
        /// An empty list is ignored. Otherwise the first item's field becomes the preselected type
        /// and the list's item count becomes the screen type, so a one-item list selects screen
        /// type 1.
        /// </summary>
        public override void Prepare(List<SortItemViewModel> parameter)
        {
            if (parameter.Count() > 0)
            {
                SelectedItems = parameter;
                _selectedType = parameter.FirstOrDefault().Entity;
                _sortScreenType = parameter.Count;
            }
        }

        /// <summary>
        /// The single incoming item becomes the whole selection, and the screen type comes directly
        /// from the arguments.
        /// </summary>
        public void Prepare(SortNavigationArgs parameter)
        {
            SelectedItems = new List<SortItemViewModel> {parameter.SelectedItem};
            _selectedType = parameter.SelectedItem.Entity;
            _sortScreenType = parameter.SortType;
        }
    }
}
