/*
 * Lets the user pick buildings of one residential complex. Prepare takes the already chosen
 * buildings, the complex id, and its name, which becomes the subtitle. LoadSinglePageFeed fetches
 * the complex through ISearchObjectsManager and wraps each building in a selectable item. An item
 * starts checked when an earlier selection has the same Id. SearchFilterBuildingItemViewModel is
 * the row form of a chosen building, and it hands itself to a remove command supplied by its
 * owner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;

namespace DorraVex.Core.ViewModels.SearchApartments
{

    public class SearchFilterBuildingItemViewModel : SingleTextItemViewModel
    {
        public SearchFilterBuildingItemViewModel(BuildingEntity entity,
            IMvxCommand<SearchFilterBuildingItemViewModel> removeCommand)
            : base(entity.Name)
        {
            Entity = entity;

            // The lambda captures this, so the owner's command receives this exact item instance
            // to act on.
            DeleteCommand = new MvxCommand(() => removeCommand.Execute(this));
        }

        public string Name => Entity.Name;

        public MvxCommand DeleteCommand { get; }

        public BuildingEntity Entity { get; }
    }
    public class SelectableBuildingItemViewModel : SelectableFeedItemViewModel<BuildingEntity>
    {
        public SelectableBuildingItemViewModel(BuildingEntity entity, bool isSelected = false) : base(entity, entity.Name, isSelected)
        {

        }
    }

    public class SelectBuildingsViewModel :
        SelectableFeedViewModel<SelectableBuildingItemViewModel>, IMvxViewModel<SelectBuildingsNavigationArgs, List<SelectableBuildingItemViewModel>>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        private int _lifeComplexId;

        public SelectBuildingsViewModel(
            ISearchObjectsManager searchObjectsManager)
            : base(true)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        public override string Title => AppStrings.SelectBuildingsString;

        public override string QueryPlaceHolder => AppStrings.SearchByBuildingPlaceholderString;

        public void Prepare(SelectBuildingsNavigationArgs parameter)
        {
            // Prepare must run before loading. Otherwise _lifeComplexId stays 0 and preselection
            // uses whatever SelectedItems already holds.
            SelectedItems = parameter.SelectedBuildings;
            _lifeComplexId = parameter.LifeComplexId;
            Subtitle = parameter.LifeComplexName;
        }

        protected override async Task<IEnumerable<SelectableBuildingItemViewModel>> LoadSinglePageFeed()
        {
            // With no network the user is alerted and an empty array is returned. OriginalSource
            // keeps whatever an earlier load set.
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return new SelectableBuildingItemViewModel[0];
            }

            // The complex id is the only non-default argument passed. Only the Buildings list of
            // the result is used.
            var search = await _searchObjectsManager.GetObjectAsync(_lifeComplexId, 0, null, null);
            // Matching is by Id rather than by reference, so buildings from this request match
            // earlier selections even when they are distinct objects.
            var buildings = search.Buildings
                .Select(
                    entity => new SelectableBuildingItemViewModel(entity, SelectedItems.Any(ivm => ivm.Entity.Id == entity?.Id)));
            // buildings is deferred. OriginalSource gets one materialised list, while the returned
            // sequence would create new item objects each time it is enumerated.
            OriginalSource = buildings.ToList();
            return buildings;
        }
    }
}
