/*
 * Lets the user pick a city from the list returned by the cities manager, with the city passed to
 * Prepare already marked as selected. The chosen city is written to AppSettings.CityObject before
 * the base selection handling runs.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Cities;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cities
{
    public class SelectCityViewModel : SelectableFeedViewModel<CityItemViewModel>, IMvxViewModel<CityEntity, List<CityItemViewModel>>
    {
        private readonly ICitiesManager citiesManager;

        public SelectCityViewModel(ICitiesManager citiesManager)
            : base(true, null)
        {
            this.citiesManager = citiesManager;
        }

        #region Overridrs

        public override string Title => AppStrings.CityString;

        public void Prepare(CityEntity parameter)
        {
            // A null parameter means no city is preselected. Otherwise its Id is used by
            // LoadSinglePageFeed to flag the matching row.
            if (parameter.IsNotNull())
                SelectedItems.Add(new CityItemViewModel(parameter, false));
        }

        #endregion

        #region Private methods

        protected override async Task OnItemSelectedAsync(CityItemViewModel item)
        {
            AppSettings.CityObject = item.Entity;
            await base.OnItemSelectedAsync(item);
        }

        protected override async Task<IEnumerable<CityItemViewModel>> LoadSinglePageFeed()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.CloseWithAlert(AppStrings.NoInternetConnectionMessage, CloseAsync);
                // When offline, the page closes with an alert and an empty feed is returned.
                return new CityItemViewModel[0];
            }

            var cities = await citiesManager.GetCitiesAsync();
            // The projection is lazy, so each row's selected flag is computed against
            // SelectedItems, by matching entity Id, only when the feed is enumerated.
            return cities.Select(entity => new CityItemViewModel(entity, SelectedItems.Any(vm => vm.Entity.Id == entity.Id)));
        }
        
        #endregion
    }
}
