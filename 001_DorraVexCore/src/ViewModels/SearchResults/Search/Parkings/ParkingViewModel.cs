/*
 * Drives the parking screen for one complex. Prepare stores the search entity and titles, and
 * Initialize then runs LoadDataAsync. That method fetches the parking data and the first
 * building's floor-plan images, wires each group and item to this view model's delegates, and
 * fills Items with the groups. Items is a flat list: expanding a group inserts its rows right
 * after it, and collapsing removes the same number, so each header stays directly followed by its
 * rows. The image carousel state feeds ShowImageCounter. A status change from the messenger only
 * updates the search entity, while returning from the statuses page saves the choice and reloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Parkings;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Item;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using DorraVex.Core.ViewModels.Photos;
using DorraVex.Core.ViewModels.Statuses;
using MvvmCross.Plugin.Messenger;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
	public class ParkingViewModel : BasePageModel<ParkingNavigationArgs>
	{

		/// <summary>
		/// Handed to child view models so groups and rows can change this list or start navigation
		/// without holding a reference to this class.
		/// </summary>
		public delegate Task ShowSectionDetailsAsync(ParkingGroupViewModel parkingItem);

		public delegate Task HideSectionDetailsAsync(ParkingGroupViewModel parkingItem);

		public delegate Task ItemClickAsync(ParkingItemViewModel parkingItem);


		/// <summary>
		/// Holds ParkingGroupViewModel headers and, while a group is expanded, its
		/// ParkingItemViewModel rows placed directly after it.
		/// </summary>
		public MvxObservableCollection<IParkingItem> Items { get; }

		private SearchObjectsEntity _searchObjectsEntity;
		/// <summary>
		/// Kept in a field because an MvvmCross messenger subscription lasts only while its token
		/// is referenced.
		/// </summary>
		private MvxSubscriptionToken _statusListChangedToken;

		private readonly ISearchObjectsManager _searchObjectsManager;

		/// <summary>
		/// One caption per floor image, title and floor joined by a newline, in the same order as
		/// ItemsImages.
		/// </summary>
		private IEnumerable<string> _imageFloorTitles;
		private int _imageSelectedIndex;
		private MvxObservableCollection<ImagePlanItemViewModel> _itemsImages;
		private bool _noImage;

		public int ImageSelectedIndex
		{
			get => _imageSelectedIndex;
			set
			{
				SetProperty(ref _imageSelectedIndex, value);
				// The indicator is 1-based: with 3 images and index 0 it reads "1 / 3".
				// ItemsImages must be set before this setter runs.
				CurrentIndexIndicator = $"{value + 1} / {ItemsImages.Count}";
				RaisePropertyChanged(nameof(CurrentIndexIndicator));
			}
		}

		public string CurrentIndexIndicator { get; set; }

		public FilterPanelViewModel FilterPanelViewModel { get; private set; }

		public MvxObservableCollection<ImagePlanItemViewModel> ItemsImages
		{
			get => _itemsImages;
			set => SetProperty(ref _itemsImages, value);
		}

		public bool NoImage
		{
			get => _noImage;
			set
			{
				SetProperty(ref _noImage, value);
				// ShowImageCounter depends on NoImage and Loading, so both setters raise it.
				RaisePropertyChanged(nameof(ShowImageCounter));
			}
		}

		public override bool Loading
		{
			get => base.Loading;
			set
			{
				base.Loading = value;
				RaisePropertyChanged(nameof(ShowImageCounter));
			}
		}

		public bool ShowImageCounter => !NoImage && !Loading;


		public bool Expand { get; set; }

		public ISafeAsyncCommand ShowPresentationCommand { get; }
		public IMvxAsyncCommand<ImagePlanItemViewModel> SelectItemCommand { get; }
		public ISafeAsyncCommand ShareCommand { get; }
		/// <summary>
		/// A new command object is created on every read of this property.
		/// </summary>
		public IMvxAsyncCommand StatusesCmd => new MvxAsyncCommand(GoToStatuses);

		public ParkingViewModel(ISearchObjectsManager searchObjectsManager)
		{
			Items = new MvxObservableCollection<IParkingItem>();
			ShowPresentationCommand = new SafeAsyncCommand(ShowPresentationAsync);
			SelectItemCommand = new MvxAsyncCommand<ImagePlanItemViewModel>(ItemSelectedAsync);
			ShareCommand = new SafeAsyncCommand(ShareParking);

			FilterPanelViewModel = new FilterPanelViewModel(BuildingType.New);
			_statusListChangedToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<StatusListChangedMessage>(OnStatusListChanged);

			_searchObjectsManager = searchObjectsManager;
		}

		public override void Prepare(ParkingNavigationArgs parameter)
		{
			_searchObjectsEntity = parameter.SearchObjectsEntity;
			Subtitle = parameter.Subtitle;
			Title = "Паркинг ЖК \"" + parameter.Title + "\"";
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_parkinggraphy_ParkingBase");
			
		}

		[SuppressMessage("ReSharper", "AsyncVoidMethod")]
		public override async Task LoadDataAsync()
		{
			// Without a network connection the page closes after the alert and nothing is fetched.
			if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
			{
				await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
				return;
			}
			Loading = true;
		    ParkingEntity parkingEntity = await _searchObjectsManager.GetParkingAsync(_searchObjectsEntity);

            // When nothing is found, the alert continues to the statuses page, where a new filter
            // choice triggers a reload.
            if (parkingEntity.IsNull())
            {
                Loading = false;
                await Dialog.CloseWithAlert(AppResources.UnfortunatelyNotFound, GoToStatuses);
                return;
            }
			//Image
			var floors = await _searchObjectsManager.GetBuildingFloorsImage((_searchObjectsEntity.BuildingIds).FirstOrDefault());
			if (floors.IsNotNullNorEmpty())
			{
				// Each image gets ItemSelectedAsync as its tap handler, so a tap opens the photo
				// viewer at that image.
				var images = floors.Select(item => new ImagePlanItemViewModel(item.ImageUrl, ItemSelectedAsync));
				ItemsImages = new MvxObservableCollection<ImagePlanItemViewModel>(images);
				_imageFloorTitles = floors.Select(item => item.Title + "\n" + item.Floor);

				// Assigned after ItemsImages so the indicator uses the current image count.
				ImageSelectedIndex = 0;
			}
			else
			{
				NoImage = true;
			}
			// Every garage entry must be a ParkingGroupViewModel, since foreach casts each element
			// to that type.
			foreach (ParkingGroupViewModel parkingItem in parkingEntity.Garages)
			{
				parkingItem.ShowSectionDetailsCommand = ShowSectionDetailsAsyncMethod;
				parkingItem.HideSectionDetailsCommand = HideSectionDetailsAsyncMethod;
				foreach (ParkingItemViewModel parkingGarageItem in parkingItem.Items)
				{
					parkingGarageItem.ItemSelectedCommand = ItemClickAsyncMethod;
				}
			}
			// Clearing first makes a reload replace the groups instead of appending to them.
			Items.Clear();
			Items.AddRange(parkingEntity.Garages);
			Loading = false;
		}

		public override Task Initialize()
		{
			base.Initialize();
			return LoadDataAsync();
		}

		private Task ItemSelectedAsync(ImagePlanItemViewModel item)
		{
			// The tapped image's position becomes the viewer's start index; titles and URLs keep
			// the same order.
			int currentIndexImage = ItemsImages.IndexOf(item);

			var urlImages = ItemsImages.Select(photoItem => photoItem.ImageUrl).ToArray();

			var photoNavigationArgs = new PhotoDetailsNavigationArgs(currentIndexImage, floorTitles: _imageFloorTitles, header: Title, subheader: Subtitle, propertyType:PropertyType.Parking, imagesUrl: urlImages);
			return NavigateTo<PhotoDetailsViewModel, PhotoDetailsNavigationArgs>(photoNavigationArgs);
		}

		private async Task ShowPresentationAsync()
		{
		}

		private async Task ShowSectionDetailsAsyncMethod(ParkingGroupViewModel parkingItem)
		{
			// Expand is an auto-property without notification, so the change is raised by hand.
			Expand = !Expand;
			await RaisePropertyChanged(nameof(Expand));

			// Rows go in one after another behind the header: a header at 2 with 3 rows puts them
			// at 3, 4 and 5.
			int sourceIndex = Items.IndexOf(parkingItem);

			foreach (ParkingItemViewModel itemView in parkingItem.Items)
			{
				sourceIndex++;
				Items.Insert(sourceIndex, itemView);
			}
		}

		private async Task HideSectionDetailsAsyncMethod(ParkingGroupViewModel parkingItem)
		{
			// Removing at the same index once per group row deletes the block after the header: a
			// header at 2 with 3 rows removes index 3 three times.
			int sourceIndex = Items.IndexOf(parkingItem);
			sourceIndex++;
			foreach (ParkingItemViewModel _ in parkingItem.Items)
			{
				Items.RemoveAt(sourceIndex);
			}

		}

		private async Task ItemClickAsyncMethod(ParkingItemViewModel parkingItem)
		{
			// The garage page gets a deep copy of the search entity, so its changes do not reach
			// this page, plus the tapped row's Index.
			await NavigateTo<GarageViewModel, ParkingNavigationArgs>(new ParkingNavigationArgs()
			{
				Title = parkingItem.TitleItem,
				Subtitle = Subtitle,
				SearchObjectsEntity = _searchObjectsEntity.DeepClone(),
				ItemIndex = parkingItem.Index

			});
		}

		private async Task GoToStatuses()
		{
			// The current selection is passed in with every item checked. The returned list is
			// saved and the data is reloaded with it.
			List<StatusItemViewModel> statusListOld = FilterPanelViewModel.GetSelectedStatusesTypes().Select(vm => new StatusItemViewModel(vm, true, string.Empty, string.Empty)).ToList(); ;
			List<StatusItemViewModel> statusList = await NavigationService.Navigate<StatusViewModel, List<StatusItemViewModel>, List<StatusItemViewModel>>(statusListOld);
			FilterPanelViewModel.SaveSelectedStatuses(statusList);
			LoadDataCommand.Execute();
		}

		private void OnStatusListChanged(StatusListChangedMessage obj)
		{
			// Only rewrites the status ids on the search entity and does not reload here.
			_searchObjectsEntity.Statuses = obj.StatusTypes.Select(type => type.ToIntId()).ToList();
		}

		private async Task ShareParking()
		{
			// Sharing needs at least one image, and only the first image is shared.
			if (ItemsImages.IsNullOrEmpty())
			{
				return;
			}
			Loading = true;
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_parkinggraphy_icon_Sharing");
			string url = ItemsImages.FirstOrDefault().ImageUrl;
			// The file name is the last URL segment, saved in the app data directory.
			// FileMode.Create overwrites any earlier copy.
			string photoName = url.Split('/').LastOrDefault();
			string localPath = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, photoName);
			// Writer callback that GetDocumentFile uses to copy the downloaded stream into the
			// local file.
			void Copy(Stream streamFromWriter)
			{
				using (var fileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write))
				{
					streamFromWriter.CopyTo(fileStream);
				}
			}
			try
			{
				var result = await Mvx.IoCProvider.Resolve<ISearchObjectsService>().GetDocumentFile(url, Copy);
				// The share sheet opens only when the download reports success.
				if (result)
				{
					var file = new ShareFile(localPath);
					await Share.RequestAsync(new ShareFileRequest { File = file, Title = "Поделиться" });
				}
			}
			catch (Exception error)
			{
				// Any failure is shown as an alert with its message; finally clears Loading on
				// every path past the early return.
				Dialog.Alert(error.Message, null, "ОК");
			}
			finally
			{
				Loading = false;
			}
		}
	}
}
