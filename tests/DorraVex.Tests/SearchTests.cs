/*
 * Drives the search tab of the app through its view models and checks the counts and lists they
 * show. Filters are changed through pickers and bottom sheets, whose choices come from the strings
 * queued in _server.Answers. After each change the filter asks the server for a new count, and
 * AssertCount waits for the button title to show it. Commands that open a picker screen return
 * tasks that finish once the picker closes, so those tests keep the task, act on the shown screen,
 * and then await it. Further tests cover the results list, map and sort, the commercial tab,
 * complexes near a point and a map tap that moves it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels.Cities;
using DorraVex.Core.ViewModels.LifeComplexNear;
using DorraVex.Core.ViewModels.MoreFilters;
using DorraVex.Core.ViewModels.Regions;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Core.ViewModels.SearchBuildings.AdditionalFilters.MetroDistance;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using DorraVex.Core.ViewModels.Statuses;
using DorraVex.Core.ViewModels.TermsOfDelivery;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// The search tab's filters and their found count, the results list, map and sort,
    /// commercial premises, and complexes near a point.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class SearchTests
    {
        /// <summary>
        /// Shared through the collection; the constructor resets its device state before each test.
        /// </summary>
        private readonly ServerFixture _server;

        public SearchTests(ServerFixture server)
        {
            _server = server;
            _server.ForgetDevice();
        }

        /// <summary>
        /// The search tab as the home screen opens it, with Saint Petersburg as the stored city.
        /// </summary>
        private async Task<SearchBuildingsViewModel> OpenSearchTab()
        {
            // Saint Petersburg is stored as the city before the tab opens, so the tab and its
            // filters start from that city.
            AppSettings.CityObject = new CityEntity { Id = 1, Name = "Санкт-Петербург", Latitude = 59.9386, Longitude = 30.3141 };
            var tab = await _server.Open<SearchBuildingsViewModel>();
            // LoadDataAsync is called by the test itself, as the home screen would call it.
            await tab.LoadDataAsync();
            return tab;
        }

        /// <summary>
        /// Single fails if the presenter holds none or more than one screen of the type, so each
        /// test relies on exactly one filter screen of each kind.
        /// </summary>
        private T Screen<T>() => _server.Presenter.Screens.OfType<T>().Single();

        /// <summary>
        /// The filter's button shows the found count once the last count request is answered.
        /// </summary>
        private static async Task AssertCount(string expected, BaseFilterViewModel filter)
        {
            // The count request is answered asynchronously, so the title is polled for up to the
            // timeout passed to Until until loading ends and it matches.
            try
            {
                await ServerFixture.Until(() => !filter.Loading && filter.ShowResultsButtonTitle == expected, 5);
            }
            catch (TimeoutException)
            {
                // On timeout, Assert.Equal reports the title that was actually shown rather than a
                // bare timeout.
                Assert.Equal(expected, filter.ShowResultsButtonTitle);
            }
        }

        [Fact]
        public async Task ChosenCityGivesItsRegionsAndMetro()
        {
            // No city is stored first, so the city here comes only from the picker.
            await (await _server.Open<SearchBuildingsViewModel>()).LoadDataAsync();
            var filter = Screen<NewBuildingsFilterViewModel>();

            _ = filter.SelectCityCommand.ExecuteAsync();
            var cities = await _server.Shown<SelectCityViewModel>();
            await cities.SelectCommand.ExecuteAsync(cities.ItemsCollection.Single(city => city.Text == "Санкт-Петербург"));
            await ServerFixture.Until(() => filter.SelectedCityName == "Санкт-Петербург");

            _ = filter.SelectRegionsCommand.ExecuteAsync();
            var regions = await _server.Shown<SelectRegionsViewModel>();
            Assert.Equal(new[] { "Адмиралтейский", "Приморский", "Московский" }, regions.ItemsCollection.Select(region => region.Text));
            // Index 1 is the second region in the listed order.
            await regions.SelectCommand.ExecuteAsync(regions.ItemsCollection[1]);
            await regions.CloseWithSelectedDataCommand.ExecuteAsync();
            await ServerFixture.Until(() => filter.AnySelectedRegions);

            _ = filter.SelectMetroCommand.ExecuteAsync();
            var metro = await _server.Shown<SelectMetroViewModel>();
            Assert.Equal(new[] { "Беговая", "Московская", "Парк Победы", "Невский проспект" }, metro.ItemsCollection.Select(station => station.Text));
            // Index 0 is the first station in the listed order.
            await metro.SelectCommand.ExecuteAsync(metro.ItemsCollection[0]);
            await metro.CloseWithSelectedDataCommand.ExecuteAsync();
            await ServerFixture.Until(() => filter.AnySelectedMetro);

            // Picking the city in the filter also stores it as AppSettings.CityObject.
            Assert.Equal("Санкт-Петербург", AppSettings.CityObject.Name);
            Assert.Equal("Приморский", filter.RegionsItemsCollection.Single().Name);
            Assert.Equal("Беговая", filter.MetroItemsCollection.Single().Name);
            await AssertCount("55 квартир, 1 ЖК", filter);
        }

        [Fact]
        public async Task NewBuildingFiltersChangeTheCountAndAreCleared()
        {
            var tab = await OpenSearchTab();
            var filter = Screen<NewBuildingsFilterViewModel>();
            // 75 flats in 2 complexes is the count for the city with no filters, and the cleared
            // filter must show it again at the end.
            await AssertCount("75 квартир, 2 ЖК", filter);

            filter.RoomCountersItemsCollection.Single(room => room.Text == "2").SelectCommand.Execute();
            await AssertCount("20 квартир, 2 ЖК", filter);

            // The bottom sheet takes its range from the queued answer; prices are in thousands, so
            // 0–15000 reads "up to 15 mln".
            _server.Answers.Add("0 15000");
            filter.ShowPriceBottomSheetCommand.Execute();
            Assert.Equal("до 15 млн. руб.", filter.PriceValue);
            await AssertCount("15 квартир, 1 ЖК", filter);

            // A reversed range is refused and the search keeps the shown one.
            _server.Answers.Add("20000 5000");
            filter.ShowPriceBottomSheetCommand.Execute();
            Assert.Contains("[alert] Максимальная цена должна быть больше минимальной", _server.Screen.ToString());
            Assert.Equal("до 15 млн. руб.", filter.PriceValue);
            await AssertCount("15 квартир, 1 ЖК", filter);

            // The area range only changes the shown label here; the count is next checked after
            // the delivery term is picked.
            _server.Answers.Add("50 60");
            filter.ShowAreaBottomSheetCommand.Execute();
            Assert.Equal("от 50 до 60 м²", filter.AreaMetersValue);

            // The command's task finishes only after the terms picker closes, so it is awaited
            // after the choice is made.
            var choosing = filter.SelectDeliveryTermsCommand.ExecuteAsync();
            var terms = await _server.Shown<TermsOfDeliveryViewModel>();
            await terms.SelectCommand.ExecuteAsync(terms.ItemsCollection.Single(term => term.Text == "Сдан"));
            await choosing;
            Assert.Equal("Сдан", filter.DeliveryTermsName);
            await AssertCount("10 квартир, 1 ЖК", filter);

            choosing = filter.MetroDistanceCommand.ExecuteAsync();
            var distance = await _server.Shown<MetroDistanceViewModel>();
            await distance.SelectCommand.ExecuteAsync(distance.ItemsCollection.Single(item => item.Text == "10 минут"));
            await choosing;
            Assert.Equal("Пешком, 10 минут", filter.MetroDistance);
            // Limiting the walk to the metro to 10 minutes leaves the count at 10.
            await AssertCount("10 квартир, 1 ЖК", filter);

            choosing = filter.SelectMoreFiltersCommand.ExecuteAsync();
            var more = await _server.Shown<SelectMoreFiltersViewModel>();
            await more.SelectCommand.ExecuteAsync(more.ItemsCollection.Single(item => item.Text == "Бизнес-класс"));
            await more.CloseWithSelectedDataCommand.ExecuteAsync();
            await choosing;
            // Adding the business class filter leaves no flat at all.
            await AssertCount("Предложений не найдено", filter);

            // Reloading the tab clears every filter set above, and the count returns to the
            // unfiltered 75.
            await tab.ReloadAsync();

            await AssertCount("75 квартир, 2 ЖК", filter);
            Assert.DoesNotContain(filter.RoomCountersItemsCollection, room => room.IsSelected);
            Assert.Equal(string.Empty, filter.PriceValue);
            Assert.Equal(string.Empty, filter.AreaMetersValue);
            Assert.Equal("Не важно", filter.DeliveryTermsName);
            Assert.Equal(string.Empty, filter.MetroDistance);
            Assert.False(filter.AnyMoreFilterSelected);
        }

        [Fact]
        public async Task SearchGivesTheResultsListThenTheMapThenSortsThem()
        {
            await OpenSearchTab();
            var filter = Screen<NewBuildingsFilterViewModel>();
            filter.RoomCountersItemsCollection.Single(room => room.Text == "2").SelectCommand.Execute();
            await AssertCount("20 квартир, 2 ЖК", filter);

            // The results screen shows the same filter: 20 flats in 2 complexes, 15 + 5 = 20, with
            // the selected room count as its single filter.
            await filter.ShowResultsCommand.ExecuteAsync();
            var results = await _server.Shown<SearchResultsViewModel>();
            await results.ShowInitialViewModelsCommand.ExecuteAsync();
            var list = (ListSearchResultViewModel)results.SelectedItem;
            await ServerFixture.Until(() => results.Title == "20 квартир" && list.ItemsCount == 2);
            Assert.Equal(new[] { "Невская гавань", "Московские высоты" }, list.ItemsCollection.Select(complex => complex.ComplexTitle));
            Assert.Equal(new[] { "15 квартир в продаже", "5 квартир в продаже" }, list.ItemsCollection.Select(complex => complex.CountInSale));
            Assert.Equal("1", results.FilterPanelViewModel.NumberOfFilters);
            Assert.Equal("Отсортировано по возрастанию цены", results.SortText);

            // The map command's task is not awaited, so the test can act on the map screen it
            // opens.
            _ = results.SwitchToMapModeSearchResultsCommand.ExecuteAsync();
            var map = await _server.Shown<MapSearchResultViewModel>();
            Assert.Equal("2 ЖК, 20 квартир", map.TotalSearchResultCountFormattedString);
            Assert.Equal(new[] { "Невская гавань", "Московские высоты" }, map.ItemsCollection.Select(pin => pin.Title));
            await map.CloseCommand.ExecuteAsync();

            var sorting = results.SortCmd.ExecuteAsync();
            var sort = await _server.Shown<SortViewModel>();
            Assert.Equal(new[] { "По цене", "По сроку сдачи", "По площади" }, sort.ItemsCollection.Select(item => item.Text));
            // Picking price again while already sorted by ascending price turns the order to
            // descending, which puts the complex with the 5 flats first.
            await sort.SelectCommand.ExecuteAsync(sort.ItemsCollection[0]);
            await sorting;

            Assert.Equal("Отсортировано по убыванию цены", results.SortText);
            await ServerFixture.Until(() => list.ItemsCollection.FirstOrDefault()?.ComplexTitle == "Московские высоты" && list.ItemsCount == 2);

            // The sort screen left without a choice keeps the sort.
            sorting = results.SortCmd.ExecuteAsync();
            // Closing the sort screen without a choice finishes the command and keeps the
            // descending sort.
            await _server.Navigation.Close(await _server.Shown<SortViewModel>());
            await sorting;
            Assert.Equal("Отсортировано по убыванию цены", results.SortText);
        }

        [Fact]
        public async Task CommercialTabCountsPremisesAndShowsThemListedAndOnTheMap()
        {
            var tab = await OpenSearchTab();
            var filter = Screen<CommercialBuildingsFilterViewModel>();
            // Before the commercial tab is chosen, its filter has not counted anything and shows
            // the default title.
            Assert.Equal("Показать", filter.ShowResultsButtonTitle);

            // Index 1 selects the commercial tab, which is what starts its count.
            tab.CurrentTabIndex = 1;
            await AssertCount("3 помещения, 2 ЖК", filter);
            // With prices in thousands, 0–30000 keeps premises up to 30 mln, leaving 1 premise in
            // 1 complex.
            _server.Answers.Add("0 30000");
            filter.ShowPriceBottomSheetCommand.Execute();
            await AssertCount("1 помещение, 1 ЖК", filter);

            await filter.ShowResultsCommand.ExecuteAsync();
            var results = await _server.Shown<SearchResultsViewModel>();
            await results.ShowInitialViewModelsCommand.ExecuteAsync();
            var list = (ListSearchResultViewModel)results.SelectedItem;
            await ServerFixture.Until(() => results.Title == "1 помещение" && list.ItemsCount == 1);
            Assert.Equal("Невская гавань", list.ItemsCollection.Single().ComplexTitle);

            _ = results.SwitchToMapModeSearchResultsCommand.ExecuteAsync();
            var map = await _server.Shown<MapSearchResultViewModel>();
            Assert.Equal("1 ЖК, 1 помещение", map.TotalSearchResultCountFormattedString);
            var pin = map.ItemsCollection.Single();
            Assert.Equal(("Корпус 1", "Группа «Северный берег»"), (pin.SectionName, pin.DeveloperName));
        }

        [Fact]
        public async Task ComplexesNearThePointFollowTheRadiusAndTheFilters()
        {
            AppSettings.CityObject = new CityEntity { Id = 1, Name = "Санкт-Петербург", Latitude = 59.9386, Longitude = 30.3141 };
            var near = await _server.Open<LCNearViewModel>();
            // The screen starts with a 1000 radius and no complexes listed.
            Assert.Equal(1000, near.SearchRadius);
            Assert.Empty(near.ItemsCollection);

            // The queued answer picks the radius option that sets 10000, and both complexes then
            // come back.
            _server.Answers.Add("4");
            await near.SelectRadiusCommand.ExecuteAsync();
            Assert.Equal(10000, near.SearchRadius);
            Assert.Equal(new[] { "Невская гавань", "Московские высоты" }, near.ItemsCollection.Select(pin => pin.Title));

            var filtering = near.FiltersCommand.ExecuteAsync();
            var filters = await _server.Shown<LCNearFiltersViewModel>();
            // A maximum price of 7000 leaves a single complex.
            filters.MaximumPrice = "7000";
            await filters.ApplyFilter.ExecuteAsync();
            await filtering;

            Assert.Equal("Невская гавань", near.ItemsCollection.Single().Title);

            // A room picked and left without applying is not kept.
            filtering = near.FiltersCommand.ExecuteAsync();
            filters = await _server.Shown<LCNearFiltersViewModel>();
            filters.RoomCountersItemsCollection.Single(room => room.Text == "2").SelectCommand.Execute();
            await filters.ApplyFilter.ExecuteAsync();
            await filtering;
            filtering = near.FiltersCommand.ExecuteAsync();
            filters = await _server.Shown<LCNearFiltersViewModel>();
            filters.RoomCountersItemsCollection.Single(room => room.Text == "1").SelectCommand.Execute();
            await _server.Navigation.Close(filters);
            await filtering;
            filtering = near.FiltersCommand.ExecuteAsync();
            filters = await _server.Shown<LCNearFiltersViewModel>();
            Assert.Equal(new[] { "2" }, filters.RoomCountersItemsCollection.Where(room => room.IsSelected).Select(room => room.Text));
            await _server.Navigation.Close(filters);
            await filtering;
        }

        [Fact]
        public async Task ComplexFoundByNameNarrowsTheSearch()
        {
            await OpenSearchTab();
            var filter = Screen<NewBuildingsFilterViewModel>();
            await AssertCount("75 квартир, 2 ЖК", filter);

            var searching = filter.SearchFilterCommand.ExecuteAsync();
            var search = await _server.Shown<SearchFilterViewModel>();
            // Typing the query starts a search that fills the list asynchronously, so the test
            // waits for it before picking its only result.
            search.QueryString = "высоты";
            await ServerFixture.Until(() => search.ItemsCollection.Any());
            await search.SelectCommand.ExecuteAsync(search.ItemsCollection.Single());
            await searching;

            Assert.Equal("Московские высоты", filter.LifeComplexesItemsCollection.Single().Name);
            // Picking the complex narrows the filter to it, and the count falls from 75 flats in 2
            // complexes to 20 flats in 1.
            await AssertCount("20 квартир, 1 ЖК", filter);
        }

        [Fact]
        public async Task UsualStatusesLeaveOutReservedAndSoldFlats()
        {
            await OpenSearchTab();
            var filter = Screen<NewBuildingsFilterViewModel>();
            await AssertCount("75 квартир, 2 ЖК", filter);

            // The cast exposes the awaitable ExecuteAsync of the statuses command, whose task
            // finishes after the picker's button closes it.
            var choosing = ((ISafeAsyncCommand)filter.SelectStatusesCommand).ExecuteAsync();
            var statuses = await _server.Shown<StatusViewModel>();
            // The list is copied with ToList before selecting, so changes the selection makes to
            // the items cannot upset the loop.
            foreach (var status in statuses.ItemsCollection.Where(item => item.Text == "Продана" || item.Text == "В залоге").ToList())
                await statuses.SelectCommand.ExecuteAsync(status);
            await statuses.ButtonClickCommand.ExecuteAsync();
            await choosing;

            Assert.Equal(string.Empty, filter.StatusesValue);
            // After these two statuses change, the statuses label is empty and the count drops
            // from 75 to 58, so 17 flats are left out.
            await AssertCount("58 квартир, 2 ЖК", filter);
        }

        [Fact]
        public async Task ReversedPriceRangeIsRefused()
        {
            await OpenSearchTab();
            var filter = Screen<NewBuildingsFilterViewModel>();
            // The first answer sets the range to 0–15000; the second, with its maximum below its
            // minimum, is refused.
            _server.Answers.Add("0 15000", "20000 10000");

            filter.ShowPriceBottomSheetCommand.Execute();
            filter.ShowPriceBottomSheetCommand.Execute();

            Assert.Contains("[alert] Максимальная цена должна быть больше минимальной", _server.Screen.ToString());
            Assert.Equal("до 15 млн. руб.", filter.PriceValue);
        }

        [Fact]
        public async Task MapWithNothingFoundSaysSoAndCloses()
        {
            await OpenSearchTab();
            var filter = Screen<NewBuildingsFilterViewModel>();
            // A price of up to 1000 thousand finds nothing.
            _server.Answers.Add("0 1000");
            filter.ShowPriceBottomSheetCommand.Execute();
            await AssertCount("Предложений не найдено", filter);

            // With nothing found, opening the map raises an alert and the map closes again.
            await filter.SelectMapAreaCommand.ExecuteAsync();
            await ServerFixture.Until(() => !(_server.Presenter.Top is MapSearchResultViewModel));

            Assert.Contains("[alert] К сожалению, ничего не найдено", _server.Screen.ToString());
            // After the map closes, the commercial filter is the screen on top.
            Assert.IsType<CommercialBuildingsFilterViewModel>(_server.Presenter.Top);
        }

        [Fact]
        public async Task TappingTheMapMovesThePointOfComplexesNear()
        {
            AppSettings.CityObject = new CityEntity { Id = 1, Name = "Санкт-Петербург", Latitude = 59.9386, Longitude = 30.3141 };
            var near = await _server.Open<LCNearViewModel>();
            // The tap link carries longitude first and latitude second: 30.3200,59.8520 becomes
            // latitude 59.852 and longitude 30.32.
            var tap = new Uri(DoubleGisHelper.MoveCircleUrl + "?latLong=30.3200,59.8520");
            // The screen must recognise the circle-moving link as one it handles itself.
            Assert.True(near.CheckNavigateUrl(tap));

            await near.NavigateToSectionScreen(tap);

            Assert.Equal((59.852, 30.32), (near.Latitude, near.Longitude));
            // Around the new point, within the default radius, only one complex is found.
            Assert.Equal("Московские высоты", near.ItemsCollection.Single().Title);
        }
    }
}
