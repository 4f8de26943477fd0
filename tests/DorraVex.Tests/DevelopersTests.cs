/*
 * Drives the developer list, a developer's tabbed page (offers, booking, trade terms, objects) and
 * the special-offers screen through view models opened on the shared ServerFixture. When a command
 * opens a picker, the test starts it without awaiting, waits for the picker with Shown, answers
 * it, and only then awaits the command, because the command waits for the picker's result. Tab
 * contents load in the background after a tab is selected, so tests poll with ServerFixture.Until
 * before reading them. Presenter.Top tells which screen is currently shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.Developers.Information;
using DorraVex.Core.ViewModels.SpecialOffers;
using MvvmCross.Commands;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// Developers and their pages (offers, booking, trade terms, objects) and the special offers,
    /// through the app's view models against the server stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class DevelopersTests
    {
        private readonly ServerFixture _server;

        public DevelopersTests(ServerFixture server)
        {
            _server = server;
            // A new instance is built per test, so ForgetDevice runs before each test here.
            _server.ForgetDevice();
        }

        /// <summary>
        /// Runs a command that the view model declares as IMvxCommand, awaiting its work.
        /// </summary>
        private static Task Run(IMvxCommand command) => ((IMvxAsyncCommand)command).ExecuteAsync();

        /// <summary>
        /// This is the same pattern for item commands: the IMvxCommand&lt;T&gt; is cast to
        /// IMvxAsyncCommand&lt;T&gt; so the item's work can be awaited.
        /// </summary>
        private static Task Run<T>(IMvxCommand<T> command, T item) => ((IMvxAsyncCommand<T>)command).ExecuteAsync(item);

        /// <summary>
        /// Opens the developer list, selects the entry whose title equals name (Single throws if
        /// none or several match), and returns the developer page that the selection navigates to.
        /// </summary>
        private async Task<DeveloperViewModel> OpenDeveloper(string name)
        {
            var developers = await _server.Open<DevelopersViewModel>();
            await Run(developers.SelectionChangedCommand, developers.Developers.Single(item => item.Title == name));
            return await _server.Shown<DeveloperViewModel>();
        }

        [Fact]
        public async Task DeveloperPageShowsItsOffersAndObjects()
        {
            var developers = await _server.Open<DevelopersViewModel>();
            // The list is expected to hold exactly three developers in this order.
            Assert.Equal(new[] { "Группа «Северный берег»", "ДомСтрой", "Янтарь Девелопмент" }, developers.Developers.Select(item => item.Title));

            var page = await OpenDeveloper("Группа «Северный берег»");

            Assert.Equal("Группа «Северный берег»", page.Title);
            // Items are the page's tabs by index: 0 is the offers tab and 3 is the objects tab,
            // while other tests find tabs by PageType instead.
            var offers = (DeveloperSpecialOffersViewModel)page.Items[0];
            // Offers load asynchronously after the page opens, so the test waits until the
            // collection has been assigned.
            await ServerFixture.Until(() => offers.SpecialOffers != null);
            var offer = Assert.Single(offers.SpecialOffers);
            Assert.Equal("Скидка 5% на квартиры у набережной", offer.Title);
            // Date is already formatted display text, not a DateTime.
            Assert.Equal("По 30 июня 2030 г.", offer.Date);

            var objects = (DevelopersObjectsViewModel)page.Items[3];
            // Selecting a tab through the page command starts its loading and moves the selection,
            // so afterwards the objects tab is selected and the offers tab is not.
            page.SelectionChangedCommand.Execute(objects);
            await ServerFixture.Until(() => objects.Items.Count > 0);
            Assert.Equal(new[] { "Невская гавань" }, objects.Items.Select(item => item.ComplexTitle));
            Assert.True(objects.Selected);
            Assert.False(offers.Selected);
        }

        [Fact]
        public async Task DevelopersAreFilteredByTheirComplexes()
        {
            var developers = await _server.Open<DevelopersViewModel>();

            // The filter command is started but not awaited, since it finishes only after the
            // complexes picker is applied.
            var filter = Run(developers.FilterCommand);
            var complexes = await _server.Shown<ObjectsViewModel>();
            // The residential complexes of the default city.
            Assert.Equal(new[] { "Невская гавань", "Московские высоты" }, complexes.Objects.Select(item => item.Title));
            // Choosing the second complex and applying it narrows the list to the developer that
            // builds it.
            complexes.SelectionChangedCommand.Execute(complexes.Objects[1]);
            await Run(complexes.ApplyCommand);
            await filter;
            Assert.Equal(new[] { "ДомСтрой" }, developers.Developers.Select(item => item.Title));

            // Clearing the choice brings every developer back.
            filter = Run(developers.FilterCommand);
            complexes = await _server.Shown<ObjectsViewModel>();
            // Reopening the picker keeps the earlier choice selected.
            Assert.True(complexes.Objects[1].IsSelected);
            // Reset clears the choice, and applying an empty choice brings back all three
            // developers.
            complexes.ResetCommand.Execute();
            await Run(complexes.ApplyCommand);
            await filter;
            Assert.Equal(3, developers.Developers.Count);
        }

        [Fact]
        public async Task TradeTermOpensItsText()
        {
            var page = await OpenDeveloper("ДомСтрой");
            // Finding the tab by PageType keeps the test independent of tab order.
            var trade = (DeveloperTradeInformationListViewModel)page.Items.Single(item => item.Type == PageType.DealsMaking);

            page.SelectionChangedCommand.Execute(trade);
            // Trade items load in the background, and selecting the single item opens its text
            // screen.
            await ServerFixture.Until(() => trade.Items != null);
            await Run(trade.SelectionChangedCommand, Assert.Single(trade.Items));
            var text = await _server.Shown<DeveloperTradeInformationTextViewModel>();

            Assert.Equal("Рассрочка", text.Title);
            Assert.Contains("первом взносе от 30%", text.Description);
        }

        [Fact]
        public async Task BookingPicksComplexThenBuildingAndShowsItsRegulations()
        {
            var page = await OpenDeveloper("Группа «Северный берег»");
            var booking = (DeveloperBookingListViewModel)page.Items.Single(item => item.Type == PageType.Booking);
            page.SelectionChangedCommand.Execute(booking);
            // Both booking rows must be loaded: index 0 picks the complex and index 1 picks the
            // building.
            await ServerFixture.Until(() => booking.Items?.Count == 2);

            // Building first does nothing while no complex is chosen.
            await Run(booking.SelectionChangedCommand, booking.Items[1]);
            // The developer page is still on top, so no picker was shown.
            Assert.Same(page, _server.Presenter.Top);

            // The row command is kept pending while the complex picker is answered.
            var pickComplex = Run(booking.SelectionChangedCommand, booking.Items[0]);
            var complexes = await _server.Shown<SelectDeveloperLifeComplexViewModel>();
            Assert.Equal(new[] { "Невская гавань" }, complexes.ItemsCollection.Select(item => item.Title));
            await complexes.SelectCommand.ExecuteAsync(complexes.ItemsCollection[0]);
            await pickComplex;
            // The chosen complex's title is written into the first row's Description.
            Assert.Equal("Невская гавань", booking.Items[0].Description);

            var pickBuilding = Run(booking.SelectionChangedCommand, booking.Items[1]);
            var buildings = await _server.Shown<SelectBuildingViewModel>();
            Assert.Equal(new[] { "Корпус 1", "Корпус 2", "Паркинг" }, buildings.ItemsCollection.Select(item => item.Entity.Name));
            // Picking the second building opens the regulations screen before the row command's
            // task completes, so Shown is awaited first.
            await buildings.SelectCommand.ExecuteAsync(buildings.ItemsCollection[1]);
            var regulations = await _server.Shown<DeveloperBookingRegulationsViewModel>();
            await pickBuilding;

            Assert.Equal("Корпус 2", regulations.Title);
            Assert.Contains("Одна квартира — одна бронь", regulations.Important);
            // Heads holds a general section first and then the complex; the complex's single
            // subhead is the chosen building.
            Assert.Equal(new[] { "Порядок бронирования", "Невская гавань" }, regulations.Heads.Select(head => head.Header));
            var terms = regulations.Heads[1].SubHeads.Single();
            Assert.Equal("Корпус 2", terms.SubHeader);
            Assert.Equal("Срок брони", terms.BookingRegulationInfoes[0].Title);
        }

        [Fact]
        public async Task SpecialOffersAreFilteredByDeveloper()
        {
            var offers = await _server.Open<SpecialOffersViewModel>();
            Assert.Equal(new[] { "Скидка 5% на квартиры у набережной", "Паркинг в подарок" }, offers.SpecialOffers.Select(offer => offer.Title));
            // Each offer carries its developer's name; offer 2 belongs to the third developer.
            Assert.Equal(new[] { "Янтарь Девелопмент" }, offers.SpecialOffers.Where(offer => offer.Id == 2).Select(offer => offer.Developer));
            // Only one banner is built, even though two offers are listed.
            Assert.Contains("offer_1.png", Assert.Single(offers.OffersBanner).ImageUrl);

            var filter = Run(offers.FilterCommand);
            var picker = await _server.Shown<SelectDevelopersViewModel>();
            // Only developers with a running offer are offered.
            Assert.Equal(new[] { "Группа «Северный берег»", "Янтарь Девелопмент" }, picker.ItemsCollection.Select(item => item.Text));
            // The second developer is selected, and CloseWithSelectedDataCommand then returns the
            // choice to the waiting filter command.
            await picker.SelectCommand.ExecuteAsync(picker.ItemsCollection[1]);
            await picker.CloseWithSelectedDataCommand.ExecuteAsync();
            await filter;

            // The chosen developer is kept in DevelopersItemsCollection, and the offers list is
            // reloaded for that developer alone.
            Assert.Equal(new[] { "Янтарь Девелопмент" }, offers.DevelopersItemsCollection.Select(item => item.Entity.Name));
            var offer = Assert.Single(offers.SpecialOffers);
            Assert.Equal("Паркинг в подарок", offer.Title);
            // An offer with no end date has a null Date rather than empty text.
            Assert.Null(offer.Date);
        }

        [Fact]
        public async Task BannerOpensTheOfferWithItsComplexes()
        {
            var offers = await _server.Open<SpecialOffersViewModel>();

            // The banner opens the offer screen, where Title is the developer, Subtitle is the end
            // date, OfferTitle is the offer name and Items lists the complexes it covers.
            await offers.OffersBanner[0].SelectAsyncCommand.ExecuteAsync();
            var offer = await _server.Shown<DeveloperSpecialOfferViewModel>();

            Assert.Equal("Группа «Северный берег»", offer.Title);
            Assert.Equal("По 30 июня 2030 г.", offer.Subtitle);
            Assert.Equal("Скидка 5% на квартиры у набережной", offer.OfferTitle);
            Assert.Contains("при полной оплате", offer.Description);
            Assert.Equal(new[] { "Невская гавань" }, offer.Items.Select(item => item.ComplexTitle));
        }
    }
}
