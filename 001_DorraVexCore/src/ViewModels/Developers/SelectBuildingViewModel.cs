/*
 * Shows the buildings of one complex as a single-page selectable feed and closes with the chosen
 * BuildingEntity. Prepare stores the complex id and subtitle that LoadSinglePageFeed and Subtitle
 * read later, so it must run before the feed loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Building;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers
{
    public class SelectBuildingViewModel : SelectableFeedViewModel<BuildingItemViewModel>, 
        IMvxViewModel<BuildingsNavigationArgs, BuildingEntity>
    {
        private readonly IBuildingManager _buildingManager;

        private int _objectId;
        private string _subtitle;

        public SelectBuildingViewModel(IBuildingManager buildingManager) : base(true, false)
        {
            _buildingManager = buildingManager;
        }

        public override string Title => AppStrings.SelectionBuilding;
        public override string Subtitle => _subtitle;

        public void Prepare(BuildingsNavigationArgs parameter)
        {
            _objectId = parameter.LifeComplexId;
            _subtitle = parameter.Subtitle;
        }

        protected override Task CloseWithSelectedDataAsync()
        {
            // Single requires exactly one selected item and throws InvalidOperationException when
            // there are none or several, so closing with a result relies on exactly one building
            // being selected.
            var result = ItemsCollection.Single(vm => vm.IsSelected).Entity;

            return NavigationService.Close(this, result);
        }

        protected override async Task<IEnumerable<BuildingItemViewModel>> LoadSinglePageFeed()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                // Offline, the feed gets an empty list after the alert instead of an error.
                return Array.Empty<BuildingItemViewModel>();
            }

            var data = await _buildingManager.GetBuildingList(_objectId);

            // The list is materialized here. A null response from the manager gives an empty feed.
            return data?.Select(SetupItemInit).ToList() ?? new List<BuildingItemViewModel>();
        }

        private BuildingItemViewModel SetupItemInit(BuildingEntity building)
        {
            var item = new BuildingItemViewModel(building);
            return item;
        }
    }
}
