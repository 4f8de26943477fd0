/*
 * Shows a list of building photos in one of three modes picked by Prepare: one progress month
 * built from URLs passed in, construction progress loaded for the object and building, or
 * finishings loaded for the building and filtered by Title. Prepare fills the fields that
 * Initialize then reads through LoadDataAsync, so it must run first. Tapping a photo either opens
 * a full-screen viewer over the current Items or, for a progress entry with nested images, opens
 * another instance of this page in single-month mode. The finishing bottom sheet changes Title and
 * filters the cached _allFinishings again without a new request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Object;
using DorraVex.Core.ViewModels.NavigationArgs.Photos;
using DorraVex.Core.ViewModels.Photos;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public sealed class ObjectPhotosViewModel : BasePageModel<ObjectPhotosNavArgs>
    {
        private int _objectId;
        private int _buildingId;
        /// <summary>
        /// When true, LoadDataAsync builds Items straight from _imagesUrls and makes no request;
        /// ItemSelectedAsync sets it when it opens one month.
        /// </summary>
        private bool _isProgressSingleMonth;

        private readonly ISearchObjectsManager _searchObjectsManager;
        private IEnumerable<FinishItemViewModel> _finishingsList;
        /// <summary>
        /// The last non-empty finishings response, kept so ChooseFinishing can filter locally; it
        /// stays null in the progress modes, and ChooseFinishing then produces an empty list.
        /// </summary>
        private IEnumerable<FinishingResponseListDto> _allFinishings;
        private IEnumerable<string> _imagesUrls;
        private MvxObservableCollection<ObjectPhotoItemViewModel> items;
        private string _description;
        private bool _isProgress;
        private bool _showBottomsSheet;

        private MvxAsyncCommand<ObjectPhotoItemViewModel> _selectItemCommand;
        private IMvxCommand _selectFinishingCmd;

        /// <summary>
        /// A plain auto-property, so setting it raises no change notification; ChooseFinishing
        /// raises one itself.
        /// </summary>
        public override string Title { get; set; }

        public ObjectPhotosViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        public MvxObservableCollection<ObjectPhotoItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public bool IsProgress
        {
            get => _isProgress;
            set => SetProperty(ref _isProgress, value);
        }

        public bool ShowBottomSheet
        {
            get => _showBottomsSheet;
            set => SetProperty(ref _showBottomsSheet, value);
        }

        public MvxAsyncCommand<ObjectPhotoItemViewModel> SelectItemCommand => _selectItemCommand ?? (_selectItemCommand = new MvxAsyncCommand<ObjectPhotoItemViewModel>(ItemSelectedAsync));

        public IMvxCommand SelectFinishingCmd => _selectFinishingCmd ?? (_selectFinishingCmd = new MvxCommand(OpenFinishingsBottomsSheet));

        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        public override async Task LoadDataAsync()
        {
            // The connectivity check comes before the single-month branch, so offline even a page
            // with its URLs already passed in shows the alert and no items.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }
            
            if (_isProgressSingleMonth)
            {
                Items = new MvxObservableCollection<ObjectPhotoItemViewModel>(_imagesUrls.Select(url => new ObjectPhotoItemViewModel(url)));
                return;
            }

            // Loading is set only after the early returns, so the offline and single-month paths
            // never change it.
            Loading = true;

            if (_isProgress)
            {
                await ExceptionInterceptor.Intercept(async () =>
                {
                    IReadOnlyList<ConstructionEntity> result =
                        await _searchObjectsManager.GetObjectConstructionAsync(_objectId, _buildingId);

                    // A null response becomes an empty list, so Items is cleared instead of
                    // keeping old entries.
                    var viewModels = result is null ? new List<ObjectPhotoItemViewModel>() : result.Select(x => new ObjectPhotoItemViewModel(x)).ToList();

                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<ObjectPhotoItemViewModel>(viewModels);
                    });
                });
            }
            else
            {
                await ExceptionInterceptor.Intercept(async () =>
                {
                    var result = await _searchObjectsManager.GetBuildingFinishingsAsync(_buildingId);

                    // A null response shows the alert and leaves both Items and _allFinishings
                    // unchanged.
                    if (result.IsNull())
                    {
                        await Dialog.AlertWithDelayAsync("У этого корпуса нет готовых отделок");
                        return;
                    }

                    // An empty but non-null response falls through here, so Items stays as it was
                    // and no alert is shown.
                    if (result?.IsNotNullNorEmpty() == true)
                    {
                        _allFinishings = result;

                        InvokeOnMainThread(() =>
                        {
                            var viewModels = new MvxObservableCollection<ObjectPhotoItemViewModel>();

                            // Only entries whose Title equals the page Title add photos, and the
                            // photos of several matches are joined in response order. For example,
                            // with Title A and entries A (2 photos), B (3) and A (1), three items
                            // result, and Description ends as the last non-empty description among
                            // the matches.
                            for (int i = 0; i < result.Count; i++)
                            {
                                if (result[i].Title == Title)
                                {
                                    if (result[i].Description.IsNotNullNorEmpty())
                                    {
                                        Description = result[i].Description;
                                    }

                                    foreach (string photo in result[i].Photo)
                                    {
                                        viewModels.Add(new ObjectPhotoItemViewModel(photo));
                                    }
                                }
                            }

                            Items = new MvxObservableCollection<ObjectPhotoItemViewModel>(viewModels);
                        });
                    }
                });
            }

            Loading = false;
        }

        public override void Prepare(ObjectPhotosNavArgs parameter)
        {
            _objectId = parameter.Id;
            _buildingId = parameter.BuildingId;

            Title = parameter.Title;
            Subtitle = parameter.Subtitle;
            IsProgress = parameter.IsProgress;

            _finishingsList = parameter.FinishingsList;

            // The sheet is offered only in finishings mode and only when the passed list has at
            // least two distinct PhotoTitle values. Titles [X, X, Y] give 2 groups and true; [X,
            // X] give false; a null list makes the comparison false.
            ShowBottomSheet = IsProgress == false && _finishingsList?.GroupBy(item => item.PhotoTitle).Count() > 1;

            _isProgressSingleMonth = parameter.IsProgressSingleMonth;
            _imagesUrls = parameter.Images;
        }

        private async Task ItemSelectedAsync(ObjectPhotoItemViewModel item)
        {
            // Entries with no nested images (finishing photos and single-month photos) open the
            // photo viewer over the whole current list.
            if (item.Items.IsNullOrEmpty())
            {
                // IndexOf returns the first matching URL, so with duplicate URLs the viewer opens
                // at the first copy.
                List<string> url = Items.Select(photoItem => photoItem.ImageUrl).ToList();

                var args = new PhotoDetailsNavigationArgs(url.IndexOf(item.ImageUrl), false,
                    false, null, null, null, PropertyType.Flat, url.ToArray());
                await NavigateTo<PhotoDetailsViewModel, PhotoDetailsNavigationArgs>(args);
                return;
            }

            // Reached only for progress entries that carry nested images.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_BuildingTimeLine_pic");

            // The current Subtitle becomes the new page's Title and the entry's date its Subtitle;
            // IsProgress keeps its default, and IsProgressSingleMonth makes the new page use the
            // passed Images.
            await NavigateTo<ObjectPhotosViewModel, ObjectPhotosNavArgs>(new ObjectPhotosNavArgs
            {
                Title = Subtitle,
                Subtitle = item.Date,
                IsProgressSingleMonth = true,
                Images = item.Items,
                BuildingId = _buildingId,
                Id = _objectId
            });
        }

        private void OpenFinishingsBottomsSheet()
        {
            if (ShowBottomSheet)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_Decoration_navbar");

                // One row per distinct PhotoTitle, which serves as both label and value, marked
                // selected when it equals the current Title; ChooseFinishing receives the chosen
                // value.
                Mvx.IoCProvider.Resolve<IBottomSheetService>().ShowListBottomSheet(_finishingsList
                    .GroupBy(item => item.PhotoTitle)
                    .Select(grp => new SelectableFeedItemViewModel<string>(
                        grp.First().PhotoTitle,
                        grp.First().PhotoTitle,
                        grp.First().PhotoTitle == Title)), ChooseFinishing);
            }
        }

        private Task ChooseFinishing(string finishTitle)
        {
            Loading = true;

            // The new title is also the filter key used below.
            Title = finishTitle;
            RaisePropertyChanged(nameof(Title));

            InvokeOnMainThread(() =>
            {
                var viewModels = new MvxObservableCollection<ObjectPhotoItemViewModel>();

                foreach (var finishing in _allFinishings ?? Enumerable.Empty<FinishingResponseListDto>())
                {
                    if (finishing.Title == Title)
                    {
                        // Unlike LoadDataAsync, this check lets an empty description replace the
                        // previous one; if nothing matches, Description keeps its old value.
                        if (finishing.Description.IsNotNull())
                        {
                            Description = finishing?.Description;
                        }

                        for (int i = 0; i < finishing.Photo.Count; i++)
                        {
                            viewModels.Add(new ObjectPhotoItemViewModel(finishing.Photo[i]));
                        }
                    }
                }

                Items = new MvxObservableCollection<ObjectPhotoItemViewModel>(viewModels);
            });

            Loading = false;

            return Task.CompletedTask;
        }

        public override Task CloseAsync()
        {
            // On Android, closing a single-month page opens a new progress page for the same
            // object and building, with this page's Title as its Subtitle, instead of closing;
            // other platforms and modes use the base close.
            if (_isProgressSingleMonth && DeviceInfo.Platform == DevicePlatform.Android)
            {
                return NavigateTo<ObjectPhotosViewModel, ObjectPhotosNavArgs>(new ObjectPhotosNavArgs
                {
                    Title = AppStrings.Progress,
                    Subtitle = Title,
                    IsProgress = true,
                    Id = _objectId,
                    BuildingId = _buildingId
                });
            }

            return base.CloseAsync();
        }
    }
}
