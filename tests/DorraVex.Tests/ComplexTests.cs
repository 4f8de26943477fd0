/*
 * Drives the app's complex and flat view models against the shared server fixture and checks what
 * each page shows and which page it opens next. A test opens a page with the fixture's Open, runs
 * commands on it, picks up the next page with Shown and closes pages with Back. The order of Back
 * calls therefore has to match the pages opened. Prompts are answered by queuing text in Answers
 * before the command that asks. Results are read from the fixture's Screen and ServerLog text.
 * Every test that opens a flat, books or sends a presentation signs in first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Storages;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.ViewModels.Commission;
using DorraVex.Core.ViewModels.Common;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.Photos;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Core.ViewModels.SearchResults.Presentation;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;
using DorraVex.Core.ViewModels.SearchResults.Storage;
using MvvmCross;
using MvvmCross.Commands;
using Xamarin.Essentials;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// Complexes and flats: a complex's page and its floor plans, a flat's page, its
    /// documents, webcams, presentations, booking, parkings and storages, commissions and the
    /// recently viewed flats, through the app's view models against the server stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class ComplexTests
    {
        /// <summary>
        /// This title is passed in as navigation input and also appears inside expected strings
        /// such as subtitles and presentation names. Changing it changes those expectations too.
        /// </summary>
        private const string Complex = "Невская гавань";

        private readonly ServerFixture _server;

        /// <summary>
        /// xUnit builds a new instance for each test, so ForgetDevice runs before every test. The
        /// fixture itself is shared by the whole collection.
        /// </summary>
        public ComplexTests(ServerFixture server)
        {
            _server = server;
            _server.ForgetDevice();
        }

        /// <summary>
        /// By default this opens complex 101 with building 1011. The building title goes in as the
        /// subtitle, and one test passes the commercial type instead of a new building.
        /// </summary>
        private Task<ObjectViewModel> OpenComplex(int buildingId = 1011, string building = "Корпус 1", BuildingType type = BuildingType.New)
            => _server.Open<ObjectViewModel, ObjectNavigationArgs>(new ObjectNavigationArgs
            {
                Id = 101,
                BuildingId = buildingId,
                Title = Complex,
                Subtitle = building,
                BuildingType = type,
                PropertyType = PropertyType.Flat
            });

        /// <summary>
        /// A flat's page adds the flat to the agent's recently viewed ones, so it needs the agent
        /// signed in.
        /// </summary>
        private Task<ComplexDetailsViewModel> OpenFlat(int flatId)
            => _server.Open<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(new ComplexDetailsNavigationArgs(flatId, Complex, null, null));

        /// <summary>
        /// Costs are grouped with non-breaking spaces; compared here as plain ones.
        /// </summary>
        private static string Plain(string text) => text?.Replace('\u00A0', ' ');

        /// <summary>
        /// Only async commands work here, because the cast throws InvalidCastException for any
        /// other command. The command is awaited to completion before Shown is asked for the page
        /// of type T.
        /// </summary>
        private async Task<T> Run<T>(IMvxCommand command) where T : class, MvvmCross.ViewModels.IMvxViewModel
        {
            await ((IMvxAsyncCommand)command).ExecuteAsync();
            return await _server.Shown<T>();
        }

        /// <summary>
        /// Closes the page on top of the fixture's presenter, so each call undoes one navigation.
        /// </summary>
        private async Task Back()
            => await _server.Navigation.Close(_server.Presenter.Top);

        [Fact]
        public async Task ComplexShowsItsDetailsTermsAndFloorPlans()
        {
            var complex = await OpenComplex();

            // The page has four photos, and the first one is the building's map, named after
            // building 1011.
            Assert.Equal(4, complex.Photos.Count);
            Assert.EndsWith("map_1011.png", complex.Photos[0].ImageUrl);
            // The indicator counts from one, so the first of the four photos reads "1 / 4".
            Assert.Equal("1 / 4", complex.CurrentIndexIndicator);
            // Rates are formatted with a decimal comma and a spaced percent sign.
            Assert.Equal(new[] { "5,80 %", "6,00 %", "6,00 %" }, complex.MortgageOfferItems.Select(offer => offer.Rate));
            Assert.True(complex.HasWebCamera);

            var technical = await Run<TechnicalDescriptionViewModel>(complex.TechnicalDescriptionClickCommand);
            Assert.Contains(technical.Items, row => row.Name == "Материал стен" && row.Value == "Монолит-кирпич");
            await Back();

            // This command is awaited directly rather than through Run, and the page is then
            // fetched with Shown.
            await complex.CardTermsCommand.ExecuteAsync();
            var terms = await _server.Shown<CardTermsViewModel>();
            Assert.EndsWith("name=terms_1011.html", terms.Url);
            // The terms subtitle joins the complex title and the building subtitle with a comma.
            Assert.Equal($"{Complex}, Корпус 1", terms.Subtitle);
            await Back();

            // The plans page opens as a list of studios, with one section per floor from 2 up to
            // 6.
            var plans = await Run<ComplexesViewModel>(complex.FlatsClickCommand);
            Assert.Equal(ComplexesViewType.List, plans.ViewType);
            Assert.Equal("Студия", plans.RoomTypeTitle);
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, plans.ListItemsCollection.Select(section => section.Floor));
            Assert.Equal("(5 квартир)", plans.FlatsInEntranceCount);

            // The view-type command is started but not awaited yet. The picker it shows is
            // answered first, and only then is the command awaited.
            var choosing = plans.SelectViewTypeCommand.ExecuteAsync();
            var viewTypes = await _server.Shown<SelectComplexesViewTypeViewModel>();
            await viewTypes.SelectCommand.ExecuteAsync(viewTypes.ItemsCollection.Single(item => item.ComplexesViewType == ComplexesViewType.Grid));
            await choosing;

            Assert.True(plans.IsGridViewVisible);
            // The grid lists floors from the top down, the reverse of the list's order.
            Assert.Equal(new[] { 6, 5, 4, 3, 2 }, plans.GridItemsCollection.Select(row => row.Floor));
            Assert.Equal(new[] { "17", "18", "19", "20" }, plans.GridItemsCollection[0].SectionItemsCollection.Select(cell => cell.Number));
            // The same count label reads five flats in the list of studios and twenty once the
            // grid is shown.
            Assert.Equal("(20 квартир)", plans.FlatsInEntranceCount);
        }

        [Fact]
        public async Task PlansPageShowsTheLayoutsOfATwoRoomType()
        {
            var plans = await Run<ComplexesViewModel>((await OpenComplex()).FlatsClickCommand);
            var choosing = plans.SelectViewTypeCommand.ExecuteAsync();
            var viewTypes = await _server.Shown<SelectComplexesViewTypeViewModel>();
            await viewTypes.SelectCommand.ExecuteAsync(viewTypes.ItemsCollection.Single(item => item.ComplexesViewType == ComplexesViewType.Planning));
            await choosing;
            // Waits until loading ends before changing the filter.
            await ServerFixture.Until(() => !plans.Loading);

            // Each call moves the room-type filter one step. Two steps from the studio filter
            // reach the two-room type.
            plans.IncreaseRoomsCountFilterCommand.Execute();
            plans.IncreaseRoomsCountFilterCommand.Execute();

            Assert.Equal("2-комн.", plans.RoomTypeTitle);
            Assert.True(plans.IsPlanningViewVisible);
            Assert.Equal("Кв. 3", plans.LayoutItemsCollection.Single().FlatNumber);
            // Plain turns the non-breaking group separators into spaces, so "13 300 000" compares
            // as typed.
            Assert.Equal("5 кв. от 13 300 000 ₽", Plain(plans.LayoutItemsCollection.Single().FlatsAndCostTitle));
            Assert.Equal("(5 квартир)", plans.FlatsInEntranceCount);
            Assert.Equal("Строится", plans.LayoutItemsCollection.Single().CompletionType);
        }

        /// <summary>
        /// A page the app links to, downloaded as the app downloads files.
        /// </summary>
        private static async Task<string> Page(string url)
        {
            // Every call downloads to the same cache file, replacing the previous page. That is
            // why the text is read straight after the download.
            var local = Path.Combine(FileSystem.CacheDirectory, "page.html");
            await Mvx.IoCProvider.Resolve<ISearchObjectsManager>().DownloadPresentation(local, url);
            return File.ReadAllText(local);
        }

        [Fact]
        public async Task BookingAndDealConditionsOpenAsPagesOfTheComplexsTerms()
        {
            var complex = await OpenComplex();

            await complex.OpenBookingRulesCommand.ExecuteAsync();
            var booking = await _server.Shown<WebViewViewModel>();
            // The tuple compares title and subtitle in one assertion.
            Assert.Equal(("Условия бронирования", $"{Complex}, Корпус 1"), (booking.Title, booking.Subtitle));
            Assert.Contains("Срок брони: Бесплатная бронь на 3 рабочих дня.", await Page(booking.Url));
            await Back();

            await complex.OpenDealsRulesCommand.ExecuteAsync();
            var deals = await _server.Shown<WebViewViewModel>();
            Assert.Equal("Условия проведения сделок", deals.Title);
            var page = await Page(deals.Url);
            Assert.Contains("Договор: ДДУ с эскроу-счётом.", page);
            // The deals page must not carry the booking terms. This shows the two commands load
            // different pages of the terms.
            Assert.DoesNotContain("Срок брони", page);
        }

        [Fact]
        public async Task FlatShowsParametersPhotosAdvantagesAndFinishes()
        {
            await _server.SignIn();
            // Signs in first, as OpenFlat requires.
            var flat = await OpenFlat(101213);

            Assert.Equal("Кв. 13", flat.Title);
            Assert.Equal("Студия / 24.6 м²", flat.FlatTypeArea);
            Assert.Equal("6/6", flat.FloorAndTotalFloors);
            Assert.Equal("5 830 000 ₽", Plain(flat.TotalCost));
            // Worked number: 204 050 is 3.5 % of 5 830 000.
            Assert.Equal("204 050 ₽", Plain(flat.Commision));
            Assert.Equal(new[] { "Видовая" }, flat.AdvantageItems.Select(advantage => advantage.Title));
            Assert.Equal(3, flat.Items.Count);

            // The photo page opens at the index of the item tapped, so the second item gives 1.
            await flat.SelectItemCommand.ExecuteAsync(flat.Items[1]);
            var photo = await _server.Shown<PhotoDetailsViewModel>();
            Assert.Equal(1, photo.SelectedIndex);
            Assert.Equal("Корпус 2, Кв. 13", photo.Subtitle);
            await photo.ShareCommand.ExecuteAsync();
            // The shared file is named after the URL's query part, "getFile?name=…", and is saved
            // in the cache directory.
            var shared = Path.Combine(FileSystem.CacheDirectory, "getFile?name=floor_1012_6.png");
            // Only the file's first four bytes are compared, so an empty or cut-off file fails
            // this check.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shared).Take(4));
            await Back();

            // This command takes the finish item as its parameter, so it is cast to the generic
            // async command.
            await ((IMvxAsyncCommand<FinishItemViewModel>)flat.OpenFinishCommand).ExecuteAsync(flat.FinishItems[0]);
            var finish = await _server.Shown<ObjectPhotosViewModel>();
            Assert.Equal("Чистовая «Скандинавия»", finish.Title);
            Assert.Equal("Светлый ламинат, белые стены, встроенные шкафы.", finish.Description);
            Assert.Equal(2, finish.Items.Count);
            await Back();

            Assert.True(flat.FinishAdditionalOrderAvailable);
            await flat.OpenFinishAdditionalOrderCommand.ExecuteAsync();
            var order = await _server.Shown<FinishAdditionalOrderViewModel>();
            Assert.Equal("Отделка под ключ", order.FinishDescriptionsItems.Single().Title);
            Assert.Equal(new[] { "Чистовая «Скандинавия»", "Чистовая «Лофт»" }, order.FinishItems.Select(item => item.PhotoTitle));
            await Back();

            await flat.BuildingDescriptionCommand.ExecuteAsync();
            // The building description opens a second object page, this time for building 2.
            var building = await _server.Shown<ObjectViewModel>();
            Assert.Equal("Корпус 2", building.Subtitle);
            var technical = await Run<TechnicalDescriptionViewModel>(building.TechnicalDescriptionClickCommand);
            // Building 2's wall material differs from building 1's, which was checked in the first
            // test.
            Assert.Contains(technical.Items, row => row.Name == "Материал стен" && row.Value == "Монолит");
        }

        [Fact]
        public async Task DocumentsOpenAndDownloadAndWebcamsSwitch()
        {
            var complex = await OpenComplex();

            await complex.OpenDocumentsCommand.ExecuteAsync();
            var documents = await _server.Shown<DocumentsViewModel>();
            Assert.Equal(new[] { "Разрешительная документация" }, documents.Items.Select(item => item.Title));
            // Clicking the folder expands it in place. Its files are inserted after it in the same
            // list, hence Skip(1).
            documents.Items[0].ClickCommand.Execute(null);
            Assert.Equal(new[] { "Разрешение на строительство.pdf", "Проектная декларация.pdf" }, documents.Items.Skip(1).Select(item => item.Title));

            // After the expansion, Items[1] is the first file.
            documents.Items[1].ClickCommand.Execute(null);
            var document = await _server.Shown<OpenDocumentViewModel>();
            // The title joins the folder and the file name with " - ", without the ".pdf"
            // extension.
            Assert.Equal("Разрешительная документация - Разрешение на строительство", document.Title);
            Assert.Contains($"[open url] {document.Url}", _server.Screen.ToString());
            await document.DownloadAndShareFileAsync();
            // The file is saved under AppDataDirectory, named from the document title plus ".pdf".
            // It is then checked by its PDF header and a line of its text.
            var saved = File.ReadAllText(Path.Combine(FileSystem.AppDataDirectory, document.Title + ".pdf"));
            Assert.StartsWith("%PDF", saved);
            Assert.Contains("Razreshenie na stroitelstvo", saved);
            // Two closes are needed: one for the document page and one for the documents list.
            await Back();
            await Back();

            await complex.OpenWebCamerasCommand.ExecuteAsync();
            var webcams = await _server.Shown<WebCamerasViewModel>();
            Assert.Equal("Корпус 1, двор", webcams.Title);
            // The answer is queued before the command that asks for the building. Choosing "2"
            // switches both the title and the camera URL.
            _server.Answers.Add("2");
            webcams.SelectBuildingCmd.Execute();
            Assert.Equal("Корпус 2, стройплощадка", webcams.Title);
            Assert.Equal("https://cam.estate-api.example/101/2", webcams.Url);
        }

        [Fact]
        public async Task CommercialPremisesHaveTheirOwnDocuments()
        {
            // Commercial premises list a single file at the top level, with no folder around it.
            var complex = await OpenComplex(type: BuildingType.Commercial);

            await complex.OpenDocumentsCommand.ExecuteAsync();
            var documents = await _server.Shown<DocumentsViewModel>();

            Assert.Equal(new[] { "Договор аренды (образец).pdf" }, documents.Items.Select(item => item.Title));
            Assert.True(documents.Items[0].IsFile);
        }

        [Fact]
        public async Task PdfPresentationOfChosenSectionsAndBuildingPresentationAreSent()
        {
            await _server.SignIn();
            var flat = await OpenFlat(101203);

            await flat.ShowPresentationCommand.ExecuteAsync();
            var info = await _server.Shown<ComplexPresentationInfoViewModel>();
            // The collection name is built from the complex, the building and the flat number.
            Assert.Equal($"ЖК «{Complex}», Корпус 2, кв. 3", info.FlatsCollectionName);
            info.ClientName = "Иван Петров";
            await info.OpenPresentationCommand.ExecuteAsync();

            var sections = await _server.Shown<PdfPresentationSectionListViewModel>();
            // Sections 1 to 3 start selected. The construction-progress section is then added to
            // them.
            Assert.Equal(new[] { 1, 2, 3 }, sections.SectionItems.Where(section => section.IsSelected).Select(section => section.Id));
            sections.SectionItems.Single(section => section.Title == "Ход строительства").IsSelected = true;
            await sections.OpenPdfPresentationCommand.ExecuteAsync();

            var pdf = await _server.Shown<PdfPresentationViewModel>();
            var local = Path.Combine(FileSystem.CacheDirectory, "localpdfpresentation.pdf");
            // The presentation is downloaded to the cache and read as text. It must contain the
            // client's name and the added section, and must leave out a section that was not
            // selected.
            await Mvx.IoCProvider.Resolve<ISearchObjectsManager>().DownloadPresentation(local, pdf.LongPresentationUrl);
            var text = File.ReadAllText(local);
            Assert.Contains("Dlya klienta: Ivan Petrov", text);
            Assert.Contains("Khod stroitelstva", text);
            Assert.DoesNotContain("Ipotechnye programmy", text);
            // The email address is queued before the send command, which asks for it.
            _server.Answers.Add("client@example.ru");
            pdf.SendToEmailCommand.Execute();
            Assert.Contains("[alert] Презентация отправлена на client@example.ru", _server.Screen.ToString());
            // Three closes return from the PDF, the section list and the info page to the flat.
            await Back();
            await Back();
            await Back();

            await flat.ShowBuildingPresentationCommand.ExecuteAsync();
            var building = await _server.Shown<BuildingPresentationViewModel>();
            Assert.EndsWith("name=building_1012.pdf", building.PresentationUrl);
            _server.Answers.Add("client@example.ru");
            building.SendToEmailCommand.Execute();
            // Sending the building presentation reports with a toast, unlike the flat
            // presentation's alert. The server log records the sent building and the address.
            Assert.Contains("[toast] Презентация отправлена", _server.Screen.ToString());
            Assert.Contains("presentation of building 1012 sent to client@example.ru", _server.ServerLog.ToString());
        }

        [Fact]
        public async Task PresentationNeedsTheClientAndASection()
        {
            var info = await _server.Open<ComplexPresentationInfoViewModel, ComplexFlatNavArgs[]>(new[] { new ComplexFlatNavArgs(new[] { 101203 }) });
            info.ClientEmail = "client";
            await info.OpenPresentationCommand.ExecuteAsync();
            // Both problems are reported in one alert, joined by a new line. The info page stays
            // on top.
            Assert.Contains("[alert] Необходимо заполнить имя клиента" + Environment.NewLine + "Email указан неверно", _server.Screen.ToString());
            Assert.Same(info, _server.Presenter.Top);

            info.ClientName = "Иван Петров";
            // With the name set and the email cleared to null, the page moves on. So a missing
            // email is not reported; only the malformed one was.
            info.ClientEmail = null;
            await info.OpenPresentationCommand.ExecuteAsync();
            var sections = await _server.Shown<PdfPresentationSectionListViewModel>();
            foreach (var section in sections.SectionItems)
                section.IsSelected = false;
            await sections.OpenPdfPresentationCommand.ExecuteAsync();

            Assert.Contains("[alert] Выберите хотя бы одну секцию", _server.Screen.ToString());
            // Deselecting every section gives an alert and keeps the section list on top.
            Assert.Same(sections, _server.Presenter.Top);
        }

        [Fact]
        public async Task FlatIsBookedFromTheComplex()
        {
            await _server.SignIn();
            var booking = await _server.Open<ComplexBookingViewModel, ComplexFlatNavArgs>(new ComplexFlatNavArgs(new[] { 101203 }));
            booking.ClientName = "Мария Смирнова";
            booking.ClientPhone = "79110000000";
            booking.Message = "Покупка в ипотеку";

            await booking.SendCommand.ExecuteAsync();

            Assert.Contains("[alert] Успешно", _server.Screen.ToString());
            // The server log records the reservation with the flat id and the client's name.
            Assert.Contains("reservation of 101203 for Мария Смирнова", _server.ServerLog.ToString());
        }

        [Fact]
        public async Task BookingNeedsAMessageAndAFlatOnSale()
        {
            await _server.SignIn();
            var booking = await _server.Open<ComplexBookingViewModel, ComplexFlatNavArgs>(new ComplexFlatNavArgs(new[] { 101118 }));
            booking.ClientName = "Мария Смирнова";
            booking.ClientPhone = "79110000000";

            await booking.SendCommand.ExecuteAsync();
            Assert.Contains("[alert] Введите сообщение", _server.Screen.ToString());
            // The missing message is caught before anything reaches the server, so the log has no
            // reservation for this flat.
            Assert.DoesNotContain("reservation of 101118", _server.ServerLog.ToString());

            booking.Message = "Покупка в ипотеку";
            await booking.SendCommand.ExecuteAsync();
            Assert.Contains("[alert] Объект уже продан", _server.Screen.ToString());
            // When the server refuses the sold flat, the alert is shown and Loading is reset to
            // false.
            Assert.False(booking.Loading);
        }

        [Fact]
        public async Task ParkingSectionsLeadToCarPlacesAndStoragesListByBuilding()
        {
            await _server.SignIn();
            var parking = await _server.Open<ParkingViewModel, ParkingNavigationArgs>(new ParkingNavigationArgs
            {
                Title = Complex,
                Subtitle = "Паркинг",
                SearchObjectsEntity = new SearchObjectsEntity
                {
                    LifeComplexesIds = new[] { 101 }, BuildingIds = new[] { 1013 }, PropertyType = PropertyType.Parking, BuildingType = BuildingType.New
                }
            });
            // Items holds groups and places in one list, so only the two section headers are cast
            // here.
            Assert.Equal(new[] { "Секция A", "Секция B" }, parking.Items.Cast<ParkingGroupViewModel>().Select(section => section.TitleItem));
            Assert.Equal("1 / 2", parking.CurrentIndexIndicator);

            ((ParkingGroupViewModel)parking.Items[0]).HeaderClickCommand.Execute(null);
            // Expanding the first section inserts its places right after the header, hence
            // Skip(1).Take(2).
            var places = parking.Items.Skip(1).Take(2).Cast<ParkingItemViewModel>().ToList();
            Assert.Equal(new[] { "13.3", "18.6" }, places.Select(place => place.Square));
            // The place price is shown without a currency sign, unlike the storage cost checked
            // below.
            Assert.Equal("1 500 000", Plain(places[0].Price));

            places[0].PlaceClickCommand.Execute(null);
            var garage = await _server.Shown<GarageViewModel>();
            Assert.Equal("Секция A", garage.Title);
            // The garage page lists the places of the section named in its title.
            Assert.Equal(new[] { "П-1", "П-2", "П-4", "П-5" }, garage.Items[0].Items.Select(place => place.Number));

            await ((IMvxAsyncCommand)garage.Items[0].Items[0].ClickCommand).ExecuteAsync();
            var place = await _server.Shown<ComplexDetailsViewModel>();
            // Clicking a place opens the same details page as a flat, showing the place's number,
            // parking type and area.
            Assert.Equal("Машиноместо №П-1", place.Title);
            Assert.Equal("Подземный", place.ParkingType);
            Assert.Equal("Паркинг / 13.3 м²", place.FlatTypeArea);

            var storages = await _server.Open<StoragesViewModel, StoragesNavigationArgs>(new StoragesNavigationArgs
            {
                SearchObjectsEntity = new SearchObjectsEntity
                {
                    LifeComplexesIds = new[] { 101 }, BuildingIds = new[] { 1011 }, PropertyType = PropertyType.Storage, BuildingType = BuildingType.New
                },
                LifeBlocks = new[] { new LifeBlockEntity { LifeBlockId = "1011", BlockTitle = "Корпус 1", ComplexTitle = Complex } }
            });
            // The storage list takes its title from the block passed in LifeBlocks.
            Assert.Equal("Корпус 1", storages.Title);
            Assert.Equal(new[] { "№К-1", "№К-2", "№К-3", "№К-4" }, storages.Items.Select(storage => storage.FlatNumber));
            Assert.Equal("420 000 ₽", Plain(storages.Items[0].TotalCostTitle));
        }

        [Fact]
        public async Task CommissionOfTheComplexAndOfAFlatOnAnotherDay()
        {
            await _server.SignIn();
            var complex = await OpenComplex();

            await complex.CommissionCommand.ExecuteAsync();
            var ofComplex = await _server.Shown<CommissionPersonalViewModel>();
            Assert.Equal("3.5 %", ofComplex.PercentFrom);
            Assert.Equal("4 %", ofComplex.PercentTo);
            Assert.Equal("действует с 01 марта 2025", ofComplex.Date);
            Assert.Equal("Повышенное вознаграждение с марта 2025 года.", ofComplex.Info);
            await ofComplex.ChangeDateCommand.ExecuteAsync(new DateTime(2024, 6, 1));
            Assert.Contains("[alert] на 01 июня 2024: Комиссионное вознаграждение составляло:" + Environment.NewLine + Environment.NewLine + "от 3% до 3.5%",
                _server.Screen.ToString());
            // Screen is cleared here because it already holds the complex's "from 3% to 3.5%"
            // alert. Without this, the next check could pass without the flat showing anything.
            _server.Screen.GetStringBuilder().Clear();

            var flat = await OpenFlat(101201);
            await flat.CommissionCommand.ExecuteAsync();
            var ofFlat = await _server.Shown<CommissionPersonalViewModel>();
            Assert.Equal("3.5 %", ofFlat.PercentFrom);
            await ofFlat.ChangeDateCommand.ExecuteAsync(new DateTime(2024, 6, 1));
            Assert.Contains("от 3% до 3.5%", _server.Screen.ToString());
            // A date with no known commission gives a separate alert instead of a range.
            await ofFlat.ChangeDateCommand.ExecuteAsync(new DateTime(2023, 6, 1));
            Assert.Contains("[alert] на 01 июня 2023: Информация о комиссионном вознаграждении неизвестна", _server.Screen.ToString());
        }

        [Fact]
        public async Task OpenedFlatIsRecentUntilTheListIsCleared()
        {
            await _server.SignIn();
            await OpenFlat(101205);

            var recents = await _server.Open<RecentViewedFlatsViewModel>();
            var first = recents.ItemsCollection[0];
            Assert.Equal("1-комнатная / 36.8м²", first.RoomTypeAndAreaTitle);
            Assert.Equal($"{Complex} / Корпус 2", first.FlatsAndCostTitle);
            await first.ShowDetailsCommand.ExecuteAsync();
            Assert.Equal("Кв. 5", (await _server.Shown<ComplexDetailsViewModel>()).Title);
            await Back();

            // The "y" answer is queued for the confirmation that clearing asks for.
            _server.Answers.Add("y");
            await ((IMvxAsyncCommand)recents.ClearCommand).ExecuteAsync();
            Assert.True(recents.IsEmpty);
            await Back();

            // A freshly opened list is also empty, so the clearing outlasts the page that did it.
            Assert.True((await _server.Open<RecentViewedFlatsViewModel>()).IsEmpty);
        }

        [Fact]
        public async Task RecentFlatIsListedByItsNumberNotItsFloor()
        {
            await _server.SignIn();
            await OpenFlat(101105);

            var recent = (await _server.Open<RecentViewedFlatsViewModel>()).ItemsCollection[0];
            Assert.Equal("Кв. 5", recent.FlatNumber);
            // Flat number 5 is on floor 3, and the list shows them in separate fields.
            Assert.Equal("3", recent.FloorPosition);
            // This label has no space before "м²", unlike the flat page's "Студия / 24.6 м²".
            Assert.Equal("Студия / 24.6м²", recent.RoomTypeAndAreaTitle);
        }
    }
}
