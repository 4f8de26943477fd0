/*
 * Lists the garages of one parking section together with their car places. Prepare takes the
 * search entity from the navigation arguments and stamps the section title on it, so it must run
 * before Initialize, which loads garages through the search objects manager and maps each one to a
 * group view model. Status changes arrive in two ways: a messenger message rewrites the entity's
 * status ids, and the statuses command opens the picker, saves its choice and reloads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Parkings;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Statuses;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
	public class GarageViewModel : BasePageModel<ParkingNavigationArgs>
	{
		MvxSubscriptionToken _statusListChangedToken;
		SearchObjectsEntity _searchObjectsEntity;
		ISearchObjectsManager _searchObjectsManager;

		public FilterPanelViewModel FilterPanelViewModel { get; private set; }
		/// <summary>
		/// A new command is built on every read.
		/// </summary>
		public IMvxAsyncCommand StatusesCmd => new MvxAsyncCommand(GoToStatuses);

		public MvxObservableCollection<CarPlaceGroupItemViewModel> Items { get; }
		public string Square { get; set; }
		public string Price { get; set; }
        public string PriceBase { get; set; }
		public string CarLift { get; set; }
		public int Index { get; set; }

		public GarageViewModel(ISearchObjectsManager searchObjectsManager)
		{
			FilterPanelViewModel = new FilterPanelViewModel(BuildingType.New);
			_statusListChangedToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<StatusListChangedMessage>(OnStatusListChanged);
			_searchObjectsManager = searchObjectsManager;
			Items = new MvxObservableCollection<CarPlaceGroupItemViewModel>();
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_parkinggraphy_ParkingPlaceList");
		}

		public override void Prepare(ParkingNavigationArgs parameter)
		{
			Title = parameter.Title;
			Subtitle = parameter.Subtitle;
			_searchObjectsEntity = parameter.SearchObjectsEntity;
			_searchObjectsEntity.GarageSection = Title;
			Index = parameter.ItemIndex;
		}

		public override Task Initialize()
		{
			base.Initialize();
			return LoadDataAsync();
		}

		public override async Task LoadDataAsync()
		{
			// Without network the page shows an alert and closes, leaving Loading and Items
			// untouched.
			if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
			{
				await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
				return;
			}
			Loading = true;
			var garages = await _searchObjectsManager.GetGarageAsync(_searchObjectsEntity);

			// Items are replaced only when the result is non-empty; otherwise the alert leads
			// straight to the status picker so the user can change the filter.
			if (garages.IsNotNullNorEmpty())
			{
				var items = garages.Select(item => new CarPlaceGroupItemViewModel(item));
				Items.Clear();
				Items.AddRange(items);
			}
			else
			{
				await Dialog.CloseWithAlert(AppResources.UnfortunatelyNotFound, GoToStatuses);
			}
			Loading = false;
		}

		async Task GoToStatuses()
		{
			var items = FilterPanelViewModel.GetSelectedStatusesTypes()
				.Select(vm => new StatusItemViewModel(vm, true, "", ""))
				.ToList();
			var returnFilters = await NavigationService.Navigate<StatusViewModel, List<StatusItemViewModel>, List<StatusItemViewModel>>(items);
			// The picker's result becomes the new selection, then the load runs again through
			// LoadDataCommand.
			FilterPanelViewModel.SaveSelectedStatuses(returnFilters);
			LoadDataCommand.Execute(null);
		}

		void OnStatusListChanged(StatusListChangedMessage obj)
		{
			// Only the entity is updated here; the new ids take effect on the next load.
			_searchObjectsEntity.Statuses = obj.StatusTypes.Select(type => type.ToIntId()).ToList();
		}
	}
}
