/*
 * Lists developers and lets the user narrow the list to those linked to chosen complexes.
 * Initialize loads the full list. The filter command opens ObjectsViewModel with the current
 * selection and, when the returned set differs, reloads either filtered by those ids for the
 * current city or unfiltered when the selection came back empty. Tapping a developer navigates to
 * DeveloperViewModel with its id and title. selectedObjects holds the filter between visits to the
 * picker and is passed back in each time so the picker can pre-mark it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers
{
    public class DevelopersViewModel : BasePageModel
    {
        private readonly IDevelopersManager developersManager;
        /// <summary>
        /// Current filter: null until the picker first returns a changed set, and replaced only
        /// when OnFilterExecute decides the set changed.
        /// </summary>
        private IEnumerable<ObjectItemViewModel> selectedObjects;

        public DevelopersViewModel(
            IDevelopersManager developersManager)
        {
            this.developersManager = developersManager;
        }

        #region Properties
        public override string Title => AppStrings.DevelopersString;

        private IMvxCommand<DeveloperItemViewModel> selectionChangedCommand;
        public IMvxCommand<DeveloperItemViewModel> SelectionChangedCommand => selectionChangedCommand ??=
            new MvxAsyncCommand<DeveloperItemViewModel>(OnSelectionChangedExecute);

        private IMvxCommand filterCommand;
        public IMvxCommand FilterCommand => filterCommand ??=
            new MvxAsyncCommand(OnFilterExecute);

        private MvxObservableCollection<DeveloperItemViewModel> developers;
        public MvxObservableCollection<DeveloperItemViewModel> Developers
        {
            get => developers;
            set => SetProperty(ref developers, value);
        }
        #endregion

        #region Commands implementation
        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        private async Task OnSelectionChangedExecute(DeveloperItemViewModel item)
        {
            // Only the id and display title are passed. DeveloperViewModel.Prepare builds its
            // pages from them.
            await NavigateTo<DeveloperViewModel, IdTitleNavigationArgs>(new IdTitleNavigationArgs
            {
                Id = item.Id,
                Title = item.Title
            });
        }

        /// <summary>
        /// Reloads only when the selection actually changed: cleared, set for the first time, or
        /// differing from the previous set by an added or removed complex.
        /// </summary>
        private async Task OnFilterExecute()
        {
            var result = await NavigationService.Navigate<ObjectsViewModel, ObjectsNavigationArgs, IEnumerable<ObjectItemViewModel>>(
                new ObjectsNavigationArgs
                {
                    Objects = selectedObjects
                });

            // Sets are compared by Id in both directions, so order does not matter. For example,
            // previous {3, 5} and returned {5, 3} match both ways and skip the reload. Returned
            // {3} misses 5 from the previous set and reloads filtered by [3]. An empty non-null
            // result after a non-empty filter clears the filter.
            if ((result != null && !result.Any() && !selectedObjects.IsNullOrEmpty())
                || (!result.IsNullOrEmpty() && selectedObjects.IsNullOrEmpty())
                || (!result.IsNullOrEmpty() && !selectedObjects.IsNullOrEmpty() && (!result.All(obj => selectedObjects.Any(sobj => sobj.Id == obj.Id))
                    || !selectedObjects.All(sobj => result.Any(obj => obj.Id == sobj.Id)))))
            {
                // Stored before loading because LoadData reads selectedObjects to build the id
                // array for the filtered request.
                selectedObjects = result;
                // An empty result means no filter, so this reloads the full list rather than
                // asking the server for developers of zero complexes.
                await LoadData(filtered: !result.IsNullOrEmpty());
            }
        }

        #endregion

        #region Supportive functions
        private DeveloperItemViewModel SetupItem(DeveloperEntity developer)
        {
            return new DeveloperItemViewModel(developer);
        }

        private async Task LoadData(bool filtered = false)
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // When offline the alert is shown and the current Developers collection is kept;
                // Loading is still reset after the interceptor returns.
                if(!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                    return;
                }
                IReadOnlyList<DeveloperEntity> data;
                if (!filtered)
                {
                    data = await developersManager.GetDevelopersAsync();
                }
                else
                {
                    // Falls back to city id 1 when no city object is stored in AppSettings;
                    // ObjectsViewModel uses the same fallback.
                    var cityId = AppSettings.CityObject?.Id ?? 1;
                    data = await developersManager.GetDevelopersByObjectAsync(cityId, selectedObjects.Select(obj => obj.Id).ToArray());
                }

                // A null or empty response yields an empty list, so the view shows no developers
                // instead of keeping the previous ones.
                var items = data.IsNullOrEmpty()
                    ? System.Array.Empty<DeveloperItemViewModel>()
                    : data.Select(SetupItem);

                // The collection is created and assigned on the main thread, and the lazy Select
                // over data is enumerated there when the collection copies it.
                InvokeOnMainThread(() => Developers = new MvxObservableCollection<DeveloperItemViewModel>(items));
                
            });

            Loading = false;
        }
        #endregion
    }
}
