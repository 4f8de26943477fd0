/*
 * Plays one of an object's webcams, chosen by title. Prepare takes the object id and a title.
 * LoadDataAsync fetches the object's webcams and picks the one whose title matches, falling back
 * to the first camera and taking its title. The select command opens a bottom sheet with every
 * camera title, and ChooseWebCamera switches Url and Title to the picked camera. Titles act as
 * keys, so when titles repeat the first match wins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Dialogs;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Object
{
    public class WebCamerasViewModel : BasePageModel<ObjectNavigationArgs>
    {
        readonly ISearchObjectsManager _searchObjectsManager;

        int _objectId;

        string _title;
        string _url;
        public override string Title
        {
            get => _title;
            set { SetProperty(ref _title, value); }
        }
        public override string Subtitle { get; set; }

        /// <summary>
        /// Null until a load returns at least one camera; the bottom sheet and the selection both
        /// depend on it.
        /// </summary>
        List<WebcamDto> _webcameras;

        public string Url
        {
            get => _url;
            set { SetProperty(ref _url, value); }
        }

        public IMvxCommand SelectBuildingCmd { get; }

        public WebCamerasViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            SelectBuildingCmd = new MvxCommand(OpenBuildingsBottomSheet);
        }

        public override void Prepare(ObjectNavigationArgs parameter)
        {
            _objectId = parameter.Id;
            Title = parameter.Title;
            Subtitle = parameter.Subtitle;
        }

        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        public override async Task LoadDataAsync()
        {
            // When offline, the alert is shown and loading stops, so _webcameras stays null and
            // the select command does nothing.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            var webcameras = await _searchObjectsManager.GetObjectWebcams(_objectId);
            // A null or empty result leaves Url and the camera list unchanged.
            if (webcameras.IsNotNullNorEmpty())
            {
                _webcameras = webcameras.ToList();
                
                // Example: for cameras "Gate" and "Yard", a title of "Yard" selects Yard's Url,
                // while a title of "Main" matches nothing and switches Title to "Gate".
                if (_webcameras.Any(item => item.Title == Title))
                {
                    Url = _webcameras.First(item => item.Title == Title).Url;
                }
                else
                {
                    Title = _webcameras.First().Title;
                    Url = _webcameras.First().Url;
                }
            }
               
        }

        void OpenBuildingsBottomSheet()
        {
            if (_webcameras == null)
                return;

            var bottomSheetService = Mvx.IoCProvider.Resolve<IBottomSheetService>();

            // Each camera title is passed as both of the first two arguments; the third argument
            // is true only for the camera currently shown.
            var data = _webcameras.Select(item => new Abstractions.SelectableFeedItemViewModel<string>(item.Title, item.Title, item.Title == Title));

            bottomSheetService.ShowListBottomSheet(data, ChooseWebCamera);
        }

        Task ChooseWebCamera(string itemTitle)
        {
            // A title that matches no camera is ignored. The work is synchronous, so a completed
            // task is returned.
            if (_webcameras.Any(item => item.Title == itemTitle))
            {
                Url = _webcameras.First(item => item.Title == itemTitle).Url;
                Title = itemTitle;
            }

            return Task.CompletedTask;
        }
    }
}
