using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.LifeComplexes;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.LifeComplexes
{
    /// <summary>
    /// Residential complex picker: lists the city's complexes, residential or commercial as the
    /// filter screen asks, lets several be chosen and filters the list by name as the query is
    /// typed. Closing returns the chosen complexes.
    /// </summary>
    public class SelectLifeComplexesViewModel : SelectableFeedViewModel<LifeComplexItemViewModel>,
        IMvxViewModel<SelectLifeComplexesNavigationArgs, List<LifeComplexItemViewModel>>
    {
        private readonly ILifeComplexesManager lifeComplexesManager;
        private int cityId;
        private BuildingType buildingType;

        public SelectLifeComplexesViewModel(ILifeComplexesManager lifeComplexesManager)
            : base(false)
        {
            this.lifeComplexesManager = lifeComplexesManager;
        }

        public override string Title => AppStrings.SelectionComplex;

        public void Prepare(SelectLifeComplexesNavigationArgs parameter)
        {
            SelectedItems = parameter.SelectedComplexes;
            cityId = parameter.CityId;
            buildingType = parameter.LCsType;
        }

        protected override async Task<IEnumerable<LifeComplexItemViewModel>> LoadSinglePageFeed()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                return Array.Empty<LifeComplexItemViewModel>();
            }

            var complexes = await lifeComplexesManager.GetLifeComplexesAsync(cityId,
                buildingType == BuildingType.Commercial);

            // A complex counts as chosen when its Id matches one the screen was opened with. The
            // full list is kept so that the name filter can be undone without a new request.
            OriginalSource = complexes
                .Select(entity => new LifeComplexItemViewModel(entity,
                    SelectedItems.Any(ivm => ivm.Entity.Id == entity.Id)))
                .ToList();

            return OriginalSource;
        }

        /// <summary>
        /// Returns every chosen complex, including those hidden by the name filter.
        /// </summary>
        protected override Task CloseWithSelectedDataAsync()
            => NavigationService.Close(this, SelectedItems);
    }
}
