/*
 * Shows search results on a map. Prepare stores the search criteria and building type from
 * navigation. Initialize runs the feed load and then fetches SVG shapes. LoadSinglePageFeed
 * queries the manager once over the full range (offset 0, count int.MaxValue) to build item view
 * models and result totals. The building type decides both the query path and how the summary
 * count is worded. Tapping a marker toggles SelectedItem, which the section-details command reads;
 * the result command and the map URL callback open list screens using the stored criteria, where
 * the narrowed searches start from DeepClone results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search
{
	public class MapSearchResultViewModel : FeedViewModel<MapSearchResultItemViewModel>, IMvxViewModel<MapSearchEntity>, IMapNavigate
	{
		#region Fields

		private readonly ISearchObjectsManager _searchObjectsManager;
		/// <summary>
		/// Set in Prepare from DeepClone of the incoming search entity and read by every query and
		/// navigation, so Prepare has to run before Initialize.
		/// </summary>
		private SearchObjectsEntity _searchObjectsEntity;
		private MapSearchResultItemViewModel _selectedItem;
		/// <summary>
		/// Picks the commercial or the other query path in LoadSinglePageFeed and the noun form in
		/// TotalSearchResultCountFormattedString.
		/// </summary>
		private BuildingType _buildingType;

		#endregion

		#region Constructors

		public MapSearchResultViewModel(ISearchObjectsManager searchObjectsManager)
		{
			_searchObjectsManager = searchObjectsManager;

			SelectItemCommand = new MvxCommand<MapSearchResultItemViewModel>(SelectItem);
			ShowSectionDetailsCommand = new SafeAsyncCommand(ShowSectionDetailsAsync);
			ShowResultCommand = new SafeAsyncCommand(ShowResultAsync);
			// An analytics event is reported on every construction, before any data loads.
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_MapArea_btn_ ShowSearchResults");


		}

		#endregion

		#region Properties
		/// <summary>
		/// Replaced on each feed load after the previous source is cancelled, so a map query still
		/// running from an earlier load is cancelled.
		/// </summary>
		public CancellationTokenSource CancellationTokenSource { get; set; }

		public IMvxCommand<MapSearchResultItemViewModel> SelectItemCommand { get; }

		public MvxObservableCollection<SvgEntity> SvgCollection { get; set; }

		public ISafeAsyncCommand ShowSectionDetailsCommand { get; }

		public ISafeAsyncCommand ShowResultCommand { get; }

		public MapSearchResultItemViewModel SelectedItem
		{
			get => _selectedItem;
			set
			{
				SetProperty(ref _selectedItem, value);
				// IsObjectSelected is computed from SelectedItem, so bindings only update if it is
				// raised explicitly on every selection change.
				RaisePropertyChanged(nameof(IsObjectSelected));
			}
		}

		public bool IsObjectSelected => SelectedItem.IsNotNull();

		public int TotalSearchObjectItemsCount { get; set; }
		public int TotalSearchFlatItemsCount { get; set; }
		public bool MainScreen { get; set; }
		public string ButtonTitle => "Показать";
		public string TotalSearchResultCountFormattedString
		{
			get
			{
				// Only New and Commercial are handled, and any other building type throws
				// ArgumentOutOfRangeException when this is read. For New, Flat and Parking have
				// their own noun forms and every other property type falls back to the storage
				// form; e.g. 3 objects and 12 flats give "3 ", LcString, ", " and then
				// GetFlatForm(12).
				switch (_buildingType)
				{
					case BuildingType.New:
						if (_searchObjectsEntity.PropertyType == PropertyType.Flat)
						{
							return $"{TotalSearchObjectItemsCount} {AppStrings.LcString}, " +
								$"{PropertyEndingsTitleHelper.GetFlatForm(TotalSearchFlatItemsCount)}";
						}
						if (_searchObjectsEntity.PropertyType == PropertyType.Parking)
						{
							return $"{TotalSearchObjectItemsCount} {AppStrings.LcString}, " +
								$"{PropertyEndingsTitleHelper.GetParkingForm(TotalSearchFlatItemsCount)}";
						}
						else
						{
							return $"{TotalSearchObjectItemsCount} {AppStrings.LcString}, " +
								$"{PropertyEndingsTitleHelper.GetStorageForm(TotalSearchFlatItemsCount)}";
						}
					case BuildingType.Commercial:
						return $"{TotalSearchObjectItemsCount} {AppStrings.LcString}, " +
							$"{PropertyEndingsTitleHelper.GetPlacementForm(TotalSearchFlatItemsCount)}";
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}
		#endregion

		#region BaseFeedViewModel implementation

		public override async Task Initialize()
		{
			Loading = true;
			await base.Initialize();
			await LoadDataCommand.ExecuteAsync();
			var svgs = await _searchObjectsManager.GetSvgs();
			SvgCollection = new MvxObservableCollection<SvgEntity>(svgs);
			// SvgCollection and ItemsCollection are replaced rather than changed in place, so
			// bindings are notified explicitly after loading.
			await RaisePropertyChanged(nameof(SvgCollection));
			await RaisePropertyChanged(nameof(ItemsCollection));
			await RaisePropertyChanged(nameof(TotalSearchResultCountFormattedString));
			Loading = false;
		}

		public void Prepare(MapSearchEntity parameter)
		{
			_searchObjectsEntity = parameter.SearchEntity.DeepClone();
			_buildingType = parameter.BuildingType;
			MainScreen = parameter.MainScreen;
		}

		protected override async Task<IEnumerable<MapSearchResultItemViewModel>> LoadSinglePageFeed()
		{
			// With no connection the user is alerted and an empty page is returned, leaving the
			// cancellation source and the totals untouched.
			if (!Connectivity.NetworkAccess.HasConnection())
			{
				await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
				return Array.Empty<MapSearchResultItemViewModel>();
			}
			CancellationTokenSource?.Cancel();
			CancellationTokenSource = new CancellationTokenSource();
			MapSearchResultObjectsEntity mapObjects;

			IEnumerable<MapSearchResultItemViewModel> viewModels;
			if (_buildingType == BuildingType.Commercial)
			{
				// Commercial path: map markers and the commercial list are fetched separately and
				// merged by ProduceViewModels. The second count comes from the list total, and
				// only the map request receives the cancellation token.
				mapObjects = await _searchObjectsManager.SearchObjectsMapAsync(_searchObjectsEntity, 0, int.MaxValue, "searchCommercial", CancellationTokenSource.Token);
				var viewModelsEntity = await _searchObjectsManager.SearchObjectsCommercialListAsync(_searchObjectsEntity, 0, int.MaxValue);
				viewModels = mapObjects.ProduceViewModels(viewModelsEntity);
				TotalSearchFlatItemsCount = viewModelsEntity.ObjectsTotalCount;
			}
			else
			{
				mapObjects = await _searchObjectsManager.SearchObjectsMapAsync(_searchObjectsEntity, 0, int.MaxValue, "search", CancellationTokenSource.Token);
				// An empty result alerts the user and leaves the screen: Android publishes a tab
				// navigation message with index 0, while other platforms close this view model. An
				// empty list is returned either way, and the totals keep their earlier values.
				if (mapObjects.Objects.IsNullOrEmpty())
				{
					await Dialog.AlertAsync(AppResources.UnfortunatelyNotFound);
					if (DeviceInfo.Platform == DevicePlatform.Android)
					{
						Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new TabNavigationMessage(this, 0));
					}
					else
					{
						await CloseAsync();
					}
					return new List<MapSearchResultItemViewModel>();
				}
				viewModels = mapObjects.ProduceViewModels(_searchObjectsEntity.PropertyType, _searchObjectsEntity.BuildingType);
				// Objects holds dictionaries, and the total sums the Count of every value across
				// all of them; e.g. values with counts 2 and 3 in one dictionary and 4 in another
				// give 9.
				TotalSearchFlatItemsCount = mapObjects.Objects.SelectMany(dict => dict).Sum(kvp => kvp.Value.Count);
			}

			// Both branches take the object total from the map response.
			TotalSearchObjectItemsCount = mapObjects.ObjectsTotalCount;
			await RaisePropertyChanged(nameof(TotalSearchResultCountFormattedString));

			return viewModels;
		}
		#endregion

		#region Service commands

		private async Task ShowSectionDetailsAsync()
		{
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("map_MapArea_marker_Residential");
			try
			{
				var lifeBlockId = SelectedItem?.LifeBlockId;
				// A missing selection or a LifeBlockId that is not an integer does nothing. Any
				// exception during navigation is written to the console and not rethrown.
				if (!string.IsNullOrEmpty(lifeBlockId) && int.TryParse(lifeBlockId, out int id))
				{
					var searchEntity = _searchObjectsEntity.DeepClone();
					// The search is narrowed to the single parsed section id.
					searchEntity.BuildingIds = new List<int> { id };
					var lifeBlockEntity = new LifeBlockEntity();
					var complexesNavArgs = new ComplexesNavigationArgs(searchEntity, lifeBlockEntity, SelectedItem?.SectionName, false);
					await NavigateTo<ComplexesViewModel, ComplexesNavigationArgs>(complexesNavArgs);
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex);
			}
		}

		private async Task ShowResultAsync()
		{
			try
			{
				// Hands over the stored criteria object itself, whereas the other navigations pass
				// a DeepClone result.
				SearchResultsNavigationArgs searchResultsNavigationArgs = new SearchResultsNavigationArgs(_searchObjectsEntity, true);
				await NavigateTo<SearchResultsViewModel, SearchResultsNavigationArgs>(searchResultsNavigationArgs);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex);
			}
		}

		private void SelectItem(MapSearchResultItemViewModel arg)
		{
			// Tapping the selected item again (same ObjectId) clears the selection, and tapping
			// any other item selects it.
			SelectedItem = SelectedItem.IsNull() || SelectedItem.ObjectId != arg.ObjectId ? arg : null;
			RaisePropertyChanged(nameof(IsObjectSelected));
			// Only a newly selected item raises all its properties, so its bound details refresh.
			SelectedItem?.RaiseAllPropertiesChanged();
		}

		public bool CheckNavigateUrl(Uri uri)
		{
			var baseUrl = DoubleGisHelper.NavigateUrl;
			// GetLeftPart(UriPartial.Path) keeps the scheme, authority and path, so query strings
			// are ignored; e.g. the same path with ?objectId=5 still matches.
			return baseUrl == uri.GetLeftPart(UriPartial.Path);
		}

		public async Task NavigateToSectionScreen(Uri uri)
		{
			// The objectId query value is used as a life complex id, and a missing or non-integer
			// value leaves the screen unchanged.
			var query = HttpUtility.ParseQueryString(uri.Query);
			var objectIdString = query.Get("objectId");

			if (!string.IsNullOrEmpty(objectIdString) && int.TryParse(objectIdString, out int id))
			{
				var searchEntity = _searchObjectsEntity.DeepClone();
				searchEntity.LifeComplexesIds = new List<int> { id };
				SearchResultsNavigationArgs searchResultsNavigationArgs = new SearchResultsNavigationArgs(searchEntity, true);
				await NavigateTo<SearchResultsViewModel, SearchResultsNavigationArgs>(searchResultsNavigationArgs);
			}
		}

		#endregion
	}
}
