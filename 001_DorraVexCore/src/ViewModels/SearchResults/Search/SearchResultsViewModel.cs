/*
 * Hosts the search result tabs for one query: a list tab, plus a flats tab when the property type
 * is Flat, all sharing the SearchObjectsEntity stored in Prepare. On Android the tabs are opened
 * by navigation; elsewhere they are built here, and the tab saved under the LastTab preference is
 * selected. Selecting a tab resets sorting to price ascending in the shared entity, records
 * LastTab, shows a loading title and loads the tab's content in the background, after which the
 * title becomes the tab's count text. Sort and status buttons change the entity and reload, and a
 * not-found message alerts once and leaves the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Commands;
using DorraVex.Core.Data;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using DorraVex.Core.ViewModels.Statuses;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
    public class SearchResultsViewModel : BasePageModel<SearchResultsNavigationArgs>
    {
		SearchObjectsEntity _searchObjectsEntity;
		/// <summary>
		/// Shown as the title until the selected tab reports its count.
		/// </summary>
		string _currentTabTitle = "Загрузка";
        BuildingType _buildingType;
		/// <summary>
		/// Lets the first tab selection skip its analytics report.
		/// </summary>
		bool _isInitTabSelection = true;
		bool _returnFromStatuses;
        /// <summary>
        /// Makes the not-found alert appear at most once per instance.
        /// </summary>
        bool _alreadyNotFound;
		SortItemViewModel _currentSort;
        MvxSubscriptionToken _notFoundToken;
		bool sortAscension;
		List<ISearchResultViewModel> items;
		ISearchResultViewModel selectedItem;
		string sortText;

		public override string Title => _currentTabTitle;
        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; private set; }

		public PropertyType SearchPropertyType;

		public bool SortAscension { get => sortAscension; set => SetProperty(ref sortAscension, value); }
		public List<ISearchResultViewModel> Items { get => items; 
			set 
			{ 
				SetProperty(ref items, value); 
				// A single tab is selected right away, which runs the full selection logic.
				if (Items.Count() == 1)
				{
					SelectedItem = Items[0];
				}
			}
		}

		public ISearchResultViewModel SelectedItem {
			get => selectedItem; 
			set {
				// Selection is ignored until Items exists; SetProperty returns false for the same
				// value, so reselecting a tab neither resets the sort nor reloads.
				if (Items.IsNotNull())
				{
					if (SetProperty(ref selectedItem, value))
					{
						foreach (var item in Items)
						{
							// Reference comparison flags only the chosen tab.
							item.Selected = item == value;
						}
						OnSelectionChangedExecute();
                        // The load runs on the thread pool and is not awaited, so the setter
                        // returns at once.
                        Task.Run(LoadData);
					}
				}
			} 
		}

		public string SortText { get => sortText; set => SetProperty(ref sortText, value); }

		public string FlatButtonTitle =>_buildingType == BuildingType.New ? AppStrings.ApartmentsString : AppStrings.PlacementsString;

		public FilterPanelViewModel FilterPanelViewModel { get; private set; }
		public ISafeAsyncCommand SwitchToMapModeSearchResultsCommand { get; set; }
		public IMvxAsyncCommand FiltersCmd => new MvxAsyncCommand(GoToFilters);
		public IMvxAsyncCommand StatusesCmd => new MvxAsyncCommand(GoToStatuses);
		public IMvxAsyncCommand SortCmd => new MvxAsyncCommand(GoToSort);
		async Task GoToFilters()
		{
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatgraphy_btn_Filters");
			_returnFromStatuses = false;
            // On Android, publishing tab index 0 switches the host to its first tab; elsewhere
            // this page is closed.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new TabNavigationMessage(this, 0));
            }
            else
            {
                await NavigationService.Close(this);    
            }
		}

		async Task GoToStatuses()
		{
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatgraphy_btn_Statuses");
            if (SelectedItem.IsNotNull())
            {
                // Statuses are handled by the selected tab's own command.
                await SelectedItem.StatusesCmd?.ExecuteAsync();
            }
			_returnFromStatuses = true;
		}

		async Task GoToSort()
		{
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatgraphy_icon_Sort");
			var args = new SortNavigationArgs { SelectedItem = _currentSort };
            // The sort screen gets type 1 for the buildings tab and 2 for any other tab.
            if (SelectedItem.Type == SearchResultType.Buildings)
            {
                args.SortType = 1;
            }
            else
            {
                args.SortType = 2;
            }
			var result = await NavigationService.Navigate<SortViewModel, SortNavigationArgs, List<SortItemViewModel>>(args);
			// A null or empty result keeps the previous sort, yet the entity is still rewritten
			// and the data reloaded; for example, a returned price sort with Ascension false gives
			// Sortd "desc".
			if (result != null && result.Count != 0)
			{
				_currentSort = result.FirstOrDefault();
				SortAscension = _currentSort.Ascension;
			}
            _searchObjectsEntity.Sort = _currentSort.Entity.ToRestString();
            _searchObjectsEntity.Sortd = SortAscension ? "asc" : "desc";
            SortText = _currentSort.ToTextPresentation();
			LoadData();
		}

        public SearchResultsViewModel()
        {
            SwitchToMapModeSearchResultsCommand = new SafeAsyncCommand(SwitchToMapModeSearchResultsAsync);
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
            }
            else
            {
                ShowInitialViewModelsCommand = new MvxAsyncCommand(CreateInitialViewModels);
            }
			if (SearchPropertyType != PropertyType.Flat)
            {
				SelectedItem = Items[0];
            }
            // The token is kept in a field so the subscription stays referenced; on Android the
            // reaction switches to tab 0, elsewhere the page closes.
            _notFoundToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<NotFoundMessage>(async (o) =>
            {
                if (!_alreadyNotFound)
                {
                    _alreadyNotFound = true;
                    await Dialog.AlertAsync(AppResources.UnfortunatelyNotFound);
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new TabNavigationMessage(this, 0));
                    }
                    else
                    {
                        await CloseAsync();
                    }
                }
			});
        }

		public override async Task Initialize()
        {
			await base.Initialize();
        }

        /// <summary>
        /// Restores the last tab: a missing LastTab defaults to Buildings and picks index 0, while
        /// any other stored value picks index 1, so two tabs must exist. Returns the chosen index.
        /// </summary>
        public int SelectSavedItem()
        {
            if (Preferences.Get("LastTab", "Buildings") == SearchResultType.Buildings.ToString())
            {
                SelectedItem = Items[0];
                return 0;
            }
            else
            {
                SelectedItem = Items[1];
                return 1;
            }
        }

		void OnSelectionChangedExecute()
		{
			// Every tab switch restarts at price ascending, mirrored into the entity's Sort and
			// Sortd.
			_currentSort = new SortItemViewModel(SortType.Price, "По цене", true, true);
			SortText = _currentSort.ToTextPresentation();
			SortAscension = true;
			_searchObjectsEntity.Sort = _currentSort.Entity.ToRestString();
			_searchObjectsEntity.Sortd = "asc";
			// Saved so that the next visit reopens this tab.
			Preferences.Set("LastTab", SelectedItem.Type.ToString());
			_currentTabTitle = "Загрузка";
			RaisePropertyChanged("Title");
			if (_isInitTabSelection)
			{
				_isInitTabSelection = false;
				return;
			}
			if (SelectedItem.Type == SearchResultType.Buildings)
			{
				Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatgraphy_btn_Corpuses");
			}
			if (SelectedItem.Type == SearchResultType.Flats)
			{
				Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatgraphy_btn_Flats");
			}
		}

        void UpdateTitle()
        {
			// Passed to the tabs as their title callback; the title becomes null when no tab is
			// selected.
			_currentTabTitle = SelectedItem?.CountTitle;
            RaisePropertyChanged("Title");
        }
		async Task LoadData()
		{
			if (SelectedItem == null)
			{
				return;
			}
			Loading = true;
			// Loading brackets the tab's own load; whether content is fetched again is decided by
			// LoadContentIfNeeded.
			await SelectedItem.LoadContentIfNeeded();
			Loading = false;
			_currentTabTitle = SelectedItem.CountTitle;
			await RaisePropertyChanged("Title");
		}

		async Task SwitchToMapModeSearchResultsAsync()
		{
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_ flatgraphy_btn_Maps");
			// The map page gets a DeepClone of the entity rather than the instance the tabs share.
			var entity = _searchObjectsEntity.DeepClone();
			await NavigationService.Navigate<MapSearchResultViewModel, MapSearchEntity>(new MapSearchEntity{ BuildingType = entity.BuildingType, SearchEntity = entity });
		}

		async Task ShowInitialViewModels()
		{
			var initTasks = new List<Task>();

			// Android path: the tabs are navigated to in parallel, with UpdateTitle carried in
			// their arguments, and the flats tab is added only for Flat searches.
			initTasks.Add(NavigationService.Navigate<ListSearchResultViewModel, ListSearchResultNavArgs>(new ListSearchResultNavArgs(_searchObjectsEntity, UpdateTitle)));
			if (SearchPropertyType == PropertyType.Flat)
			{
				initTasks.Add(NavigationService.Navigate<FlatsSearchResultViewModel, SearchObjectsEntity>(_searchObjectsEntity));
			}

			await Task.WhenAll(initTasks);
		}

        async Task CreateInitialViewModels()
        {
            if (SearchPropertyType == PropertyType.Flat)
			{
                // Non-Android path: the tab instances are built here and all receive the same
                // entity instance.
                Items = new List<ISearchResultViewModel>
				{
					new ListSearchResultViewModel(Mvx.IoCProvider.Resolve<ISearchObjectsManager>()){SearchObjectsEntity = _searchObjectsEntity, SearchPropertyType = PropertyType.Flat},
                    new FlatsSearchResultViewModel(Mvx.IoCProvider.Resolve<ISearchObjectsManager>()){SearchObjectsEntity = _searchObjectsEntity}

                };
			}
			else
			{
                Items = new List<ISearchResultViewModel>
				{
					new ListSearchResultViewModel(Mvx.IoCProvider.Resolve<ISearchObjectsManager>()){SearchObjectsEntity = _searchObjectsEntity, SearchPropertyType = SearchPropertyType}
				};
			}
            
            Items.ForEach(item => item.TitleChanged = UpdateTitle);
            // The flats tab is chosen only if it was last used and exists; for example, LastTab
            // "Flats" with one tab falls back to index 0.
            if (Preferences.Get("LastTab", "Buildings") == SearchResultType.Flats.ToString() && Items.Count() == 2)
            {
				SelectedItem = Items[1];
            }
            else
            {
                // With a single tab the Items setter has already selected it, so this assignment
                // sets the same value and does not trigger a second load.
                SelectedItem = Items[0];
            }
        }

        public override void Prepare(SearchResultsNavigationArgs parameter)
        {
			_searchObjectsEntity = parameter.SearchObjectsEntity;
			_buildingType = parameter.SearchObjectsEntity.BuildingType;
            SearchPropertyType = parameter.SearchObjectsEntity.PropertyType;
            FilterPanelViewModel = new FilterPanelViewModel(_buildingType);
            // Coming from the map always reopens on the buildings tab and shows the status count;
            // for example, three statuses give "Статусы: 3".
            if (parameter.NavFromMap)
            {
                Preferences.Set("LastTab", "Buildings");
                if (parameter.SearchObjectsEntity.Statuses.IsNotNullNorEmpty())
                {
                    FilterPanelViewModel.NumberOfStatuses = "Статусы: " + parameter.SearchObjectsEntity.Statuses.Count.ToString();
                }
            }
		}
    }
}
