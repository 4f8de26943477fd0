/*
 * Drives the agent's cabinet screens end to end against the test server: each test signs in
 * through the shared fixture, opens or taps its way to a view model, then checks the properties
 * that view model exposes after talking to the server. Commands are run to completion through
 * their async interfaces. Results that arrive later are awaited with ServerFixture.Until instead
 * of being asserted at once. Alerts are read as "[alert] " lines in the fixture's Screen, the top
 * of its Presenter tells which screen is up, and any reply a command needs is added to Answers
 * before that command runs.
 */
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Core.ViewModels.Cabinet.Comparison;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Core.ViewModels.Cabinet.Reservations;
using DorraVex.Core.ViewModels.Comission;
using DorraVex.Core.ViewModels.NavigationArgs.Cabinet;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Core.ViewModels.SearchResults.Sort;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// The agent's cabinet through its view models against the server stand-in: the
    /// agent's data, clients, deals, reservations, bookings and transactions, the commission
    /// limit, the basket and the comparison.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class CabinetTests
    {
        /// <summary>
        /// xUnit shares one instance of this fixture across every class in the server collection
        /// and runs those tests one at a time, so server data changed by one test is still there
        /// for the next.
        /// </summary>
        private readonly ServerFixture _server;

        public CabinetTests(ServerFixture server)
        {
            _server = server;
            // xUnit builds a new instance of the class for each test, so ForgetDevice runs on the
            // shared fixture before every test.
            _server.ForgetDevice();
        }

        /// <summary>
        /// The tests look for alerts here as "[alert] " followed by the message.
        /// </summary>
        private string Screen => _server.Screen.ToString();

        /// <summary>
        /// Most tests start from the screen this returns; SignIn must finish before the cabinet is
        /// opened.
        /// </summary>
        private async Task<CabinetMainViewModel> Cabinet()
        {
            await _server.SignIn();
            return await _server.Open<CabinetMainViewModel>();
        }

        /// <summary>
        /// Runs a command the way a tap does and waits for it to finish.
        /// </summary>
        private static Task Tap(IMvxCommand command) => ((IMvxAsyncCommand)command).ExecuteAsync();

        /// <summary>
        /// Like Tap, but for a command that takes a parameter; the cast throws InvalidCastException
        /// if the command is not an IMvxAsyncCommand&lt;T&gt;.
        /// </summary>
        private static Task Tap<T>(IMvxCommand<T> command, T parameter) => ((IMvxAsyncCommand<T>)command).ExecuteAsync(parameter);

        /// <summary>
        /// Costs are grouped with a no-break space.
        /// </summary>
        private static string Plain(string text) => text?.Replace('\u00A0', ' ').Replace('\u202F', ' ');

        /// <summary>
        /// Waits for a screen of this type other than the one already shown.
        /// </summary>
        private async Task<T> Another<T>(T shown) where T : class, IMvxViewModel
        {
            // Checking the instance as well as the type tells a reopened screen apart from one of
            // the same type already on top.
            await ServerFixture.Until(() => _server.Presenter.Top is T top && top != shown);
            return await _server.Shown<T>();
        }

        [Fact]
        public async Task CabinetTabShowsTheSignedInAgent()
        {
            await _server.SignIn();
            var main = await _server.Open<MainViewModel>();

            // The cabinet is reached through the main screen's bottom navigation with the key
            // "tab_cabinet", not opened directly.
            main.BottomNavigationItemSelectedCommand.Execute("tab_cabinet");
            var cabinet = await _server.Shown<CabinetMainViewModel>();

            // These match the agent the fixture signs in; the agent's phone is expected as bare
            // digits, while client phones elsewhere are formatted.
            Assert.Equal("Иванов Иван", cabinet.Name);
            Assert.Equal("Агентство «Невский дом»", cabinet.AgencyName);
            Assert.Equal("79001234567", cabinet.Phone);
            Assert.Equal("agent@example.ru", cabinet.Email);
        }

        [Fact]
        public async Task ClientsAreListedSearchedAndAdded()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.ClientsCmd);
            var clients = await _server.Shown<ClientsViewModel>();
            // The full list is kept so the test can check that clearing the search brings back the
            // same names in the same order.
            var all = clients.Items.Select(client => client.Name).ToList();

            // The test expects the list to start with this client and to mark that first row with
            // IsFirst.
            Assert.Equal("Алексеева Марина Игоревна", all[0]);
            Assert.True(clients.Items[0].IsFirst);
            // Орлова is listed under the archive's without-deal tab in a later test; neither name
            // may appear in the active list.
            Assert.DoesNotContain("Орлова Наталья Андреевна", all);
            Assert.DoesNotContain("Лебедев Игорь Олегович", all);

            // A lower-case fragment ("смирн" for Смирнова) is expected to match. No command is
            // run, so the test waits for the list to narrow to one row.
            clients.SearchText = "смирн";
            await ServerFixture.Until(() => clients.Items.Count == 1);
            Assert.Equal("+7 (911) 222-33-44", clients.Items[0].Phone);
            // After the search is cleared the full list is checked at once, without a wait.
            clients.SearchText = string.Empty;
            Assert.Equal(all, clients.Items.Select(client => client.Name));

            await clients.AddClientCommand.ExecuteAsync();
            var add = await _server.Shown<AddClientViewModel>();
            // Sending an empty form is refused, with the alert naming the client's name first.
            await add.SendCommand.ExecuteAsync();
            Assert.Contains("[alert] Введите имя клиента", Screen);
            add.Name = "Новиков Олег Петрович";
            // An incomplete phone is refused, and the form staying on top shows that nothing was
            // sent.
            add.Phone = "+7 921 55";
            await add.SendCommand.ExecuteAsync();
            Assert.Contains("[alert] Телефон указан неверно", Screen);
            Assert.Same(add, _server.Presenter.Top);
            add.Phone = "+7 921 555-44-33";
            // Once the client is accepted, the form closes back to the clients list.
            await add.SendCommand.ExecuteAsync();
            Assert.Contains("[alert] Клиент добавлен", Screen);
            Assert.Same(clients, _server.Presenter.Top);

            await Tap(cabinet.ClientsCmd);
            // The list is opened again, and Another waits for a new instance. That instance is
            // expected to show the phone typed as "+7 921 555-44-33" in the form "+7 (921)
            // 555-44-33".
            var reopened = await Another(clients);
            Assert.Contains(reopened.Items, client => client.Name == "Новиков Олег Петрович" && client.Phone == "+7 (921) 555-44-33");
        }

        [Fact]
        public async Task ArchiveTabsSplitClientsByDealAndOpenTheEditableCard()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.ClientsCmd);
            var clients = await _server.Shown<ClientsViewModel>();
            await clients.ArchiveCommand.ExecuteAsync();
            var archive = await _server.Shown<ArchiveClientViewModel>();
            // Page 0 holds clients with a deal and page 1 clients without one; both casts assume
            // ArchiveClientBaseViewModel.
            var withDeal = (ArchiveClientBaseViewModel)archive.PageItems[0];
            var withoutDeal = (ArchiveClientBaseViewModel)archive.PageItems[1];
            // Items stays null until the page has loaded, so the test waits on that before reading
            // it.
            await ServerFixture.Until(() => withDeal.Items != null);

            Assert.Contains(withDeal.Items, client => client.Name == "Волков Дмитрий Сергеевич");
            Assert.DoesNotContain(withDeal.Items, client => client.Name == "Орлова Наталья Андреевна");

            // The second page is read only after it has been selected, and the Selected flag is
            // expected to move from the first page to it.
            archive.SelectionChangedCommand.Execute(withoutDeal);
            await ServerFixture.Until(() => withoutDeal.Items != null);
            Assert.Equal(new[] { "Орлова Наталья Андреевна" }, withoutDeal.Items.Select(client => client.Name));
            Assert.True(withoutDeal.Selected);
            Assert.False(withDeal.Selected);

            // Tapping an archived client's row opens that client's card, where the comment can be
            // edited and sent.
            withoutDeal.SelectionChangedCommand.Execute(withoutDeal.Items[0]);
            var card = await _server.Shown<ClientViewModel>();
            Assert.Equal("+7 (931) 777-88-99", card.Phone);
            card.Comment = "Вернуть в работу осенью";
            await card.SendCommand.ExecuteAsync();
            Assert.Contains("[alert] Успешно", Screen);

            withoutDeal.SelectionChangedCommand.Execute(withoutDeal.Items[0]);
            // The same row tapped again should give a new card, and Another is needed because a
            // card of this type is already on top; the new card shows the saved comment.
            var reopened = await Another(card);
            Assert.Equal("Вернуть в работу осенью", reopened.Comment);
        }

        [Fact]
        public async Task DeletingAClientMovesItToTheArchive()
        {
            var cabinet = await Cabinet();
            // Here the client card is reached from a transaction row rather than the clients list,
            // and after deletion the screen is expected to return to the transactions list.
            await Tap(cabinet.SelectionChangedCommand, CabinetItemType.Transactions);
            var transactions = await _server.Shown<TransactionsViewModel>();
            await Tap(transactions.Items.Single(row => row.Name == "Фёдоров Павел Александрович").ClientClickCommand);
            var card = await _server.Shown<ClientViewModel>();

            await Tap(card.DeleteCommand);

            Assert.Contains("[alert] Клиент перенесён в архив", Screen);
            Assert.Same(transactions, _server.Presenter.Top);
            // The deleted client must leave the active list and appear under the archive's
            // with-deal tab.
            await Tap(cabinet.ClientsCmd);
            var clients = await _server.Shown<ClientsViewModel>();
            Assert.DoesNotContain(clients.Items, client => client.Name == "Фёдоров Павел Александрович");
            await clients.ArchiveCommand.ExecuteAsync();
            var archive = await _server.Shown<ArchiveClientViewModel>();
            var withDeal = (ArchiveClientBaseViewModel)archive.PageItems[0];
            await ServerFixture.Until(() => withDeal.Items != null);
            Assert.Contains(withDeal.Items, client => client.Name == "Фёдоров Павел Александрович");
        }

        [Fact]
        public async Task DealsAreFilteredByStagesAndOptions()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.AllStagesCmd);
            var deals = await _server.Shown<DealsViewModel>();
            // The reply "1" is added before the period command runs; the expected result is the
            // "За все время" subtitle with all 8 deals.
            _server.Answers.Add("1");
            deals.SelectPeriodCmd.Execute();
            await ServerFixture.Until(() => deals.Subtitle == "За все время" && deals.Items.Count == 8);
            Assert.Equal("Алексеева Марина Игоревна", deals.Items[0].ClientName);

            // Every stage starts selected. After ResetCommand the test picks "Активна" and
            // "Назначен" and expects the two deals whose rows read Показ and Бронирование, so the
            // filter's texts differ from the stage names on the rows.
            deals.StagesCmd.Execute();
            var stages = await _server.Shown<SelectStagesViewModel>();
            Assert.All(stages.ItemsCollection, stage => Assert.True(stage.IsSelected));
            stages.ResetCommand.Execute(null);
            await stages.SelectCommand.ExecuteAsync(stages.ItemsCollection.Single(stage => stage.Text == "Активна"));
            await stages.SelectCommand.ExecuteAsync(stages.ItemsCollection.Single(stage => stage.Text == "Назначен"));
            await stages.CloseWithSelectedDataCommand.ExecuteAsync();
            await ServerFixture.Until(() => deals.StagesSet && deals.Items.Count == 2);
            Assert.Equal(new[] { "Показ", "Бронирование" }, deals.Items.Select(deal => deal.Stage));

            // By the order asserted next, indexes 0 and 2 are 100% оплата and Рассрочка. With the
            // stage filter still set, the test expects a single deal left, paid by Ипотека.
            deals.PaymentCmd.Execute();
            var payments = await _server.Shown<SelectOptionsViewModel>();
            Assert.Equal(new[] { "100% оплата", "Ипотека", "Рассрочка" }, payments.ItemsCollection.Select(option => option.Text));
            await payments.SelectCommand.ExecuteAsync(payments.ItemsCollection[0]);
            await payments.SelectCommand.ExecuteAsync(payments.ItemsCollection[2]);
            await payments.CloseWithSelectedDataCommand.ExecuteAsync();
            await ServerFixture.Until(() => deals.PaymentSet && deals.Items.Count == 1);
            Assert.Equal("Невская гавань, Корпус 1, кв. 3", deals.Items[0].Address);
            Assert.Equal("Ипотека", deals.Items[0].PayType);
            Assert.Equal("до 10.07.2025", deals.Items[0].Date);
        }

        [Fact]
        public async Task DealsAreNarrowedToTheClientsPickedAndSortedByTheKeyChosen()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.AllStagesCmd);
            var deals = await _server.Shown<DealsViewModel>();
            _server.Answers.Add("1");
            deals.SelectPeriodCmd.Execute();
            await ServerFixture.Until(() => deals.Subtitle == "За все время" && deals.Items.Count == 8);

            deals.SortCmd.Execute();
            var sort = await _server.Shown<SortViewModel>();
            // Sorted by DealCost, the first six rows come in pairs of clients, cheapest first. The
            // first row costs "7 400 000 ₽" once Plain has turned its no-break spaces into plain
            // ones.
            await sort.SelectCommand.ExecuteAsync(sort.ItemsCollection.Single(item => item.Entity == SortType.DealCost));
            var byCost = new[] { "Алексеева", "Алексеева", "Смирнова", "Смирнова", "Петров", "Петров" };
            await ServerFixture.Until(() => deals.Items.Take(6).Select(deal => deal.ClientName.Split(' ')[0]).SequenceEqual(byCost));
            Assert.Equal("Отсортировано По стоимости по возрастанию", deals.SortText);
            Assert.Equal("7 400 000 ₽", Plain(deals.Items[0].Price));

            // The sort screen left without a choice keeps the sort.
            var sorting = deals.SortCmd.ExecuteAsync();
            // The sort command was started but not awaited, so the sort screen can be closed from
            // outside while the command waits on it. Closing without a choice must leave SortText
            // unchanged.
            await _server.Navigation.Close(await _server.Shown<SortViewModel>());
            await sorting;
            Assert.Equal("Отсортировано По стоимости по возрастанию", deals.SortText);

            // Picking one client narrows the deals to that client. SearchText shortens the name to
            // surname and initials, so Смирнова Ольга Викторовна becomes "Смирнова О. В.".
            deals.SearchCmd.Execute();
            var search = await _server.Shown<SearchClientsViewModel>();
            await search.SelectCommand.ExecuteAsync(search.Items.Single(client => client.Name == "Смирнова Ольга Викторовна"));
            await search.CloseWithSelectedDataCommand.ExecuteAsync();
            await ServerFixture.Until(() => deals.SearchText == "Смирнова О. В." && deals.Items.Count == 2);
            Assert.All(deals.Items, deal => Assert.Equal("Смирнова Ольга Викторовна", deal.ClientName));
            Assert.Equal(new[] { "Заявка на ипотеку", "Запись на договор" }, deals.Items.Select(deal => deal.Stage));
        }

        [Fact]
        public async Task DealDetailsShowItsFlatsManagersAndBankApplications()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.BookingStageCmd);
            var deals = await _server.Shown<DealsViewModel>();
            _server.Answers.Add("1");
            deals.SelectPeriodCmd.Execute();
            // The wait is on this client being present rather than on a count of rows.
            await ServerFixture.Until(() => deals.Items.Any(deal => deal.ClientName == "Петров Сергей Николаевич"));

            // Selecting a deal row opens the DealViewModel for that deal.
            await deals.SelectionChangedCommand.ExecuteAsync(deals.Items.Single(deal => deal.ClientName == "Петров Сергей Николаевич"));
            var deal = await _server.Shown<DealViewModel>();

            // For a booking, the time field is titled Срок бронирования and holds the same date
            // the deals list shows as "до 10.07.2025".
            Assert.Equal("Бронирование", deal.Title);
            Assert.Equal("Срок бронирования", deal.TimeAndDateTitle);
            Assert.Equal("10.07.2025", deal.TimeAndDate);
            Assert.Equal("Невская гавань, Корпус 1, кв. 3", Assert.Single(deal.Flats).BuildingFlat);
            // BanksCount and the two listed applications are expected to agree, with Сбербанк
            // first and approved.
            Assert.Equal(2, deal.BanksCount);
            Assert.Equal(new[] { "Сбербанк", "ВТБ" }, deal.BankApplications.Select(bank => bank.Name));
            Assert.Equal("Одобрена", deal.BankApplications[0].Status);
            Assert.Equal("Соколова", deal.MainManagerSurname);
            Assert.Equal("+7 (812) 600-10-01", deal.MainManagerPhone);
            // This deal has a second manager, shown with the type Ипотечный брокер.
            Assert.True(deal.ShowSecondManager);
            Assert.Equal("Ипотечный брокер", deal.SecondManagerType);
        }

        [Fact]
        public async Task BookingDealsAreShownForThePeriodChosen()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.BookingStageCmd);
            var deals = await _server.Shown<DealsViewModel>();
            Assert.Equal("Бронирование", deals.Title);

            // A custom period is given as two yyyy-MM-dd dates separated by a space. The subtitle
            // is expected to show it as "Произвольный, 01.07 - 31.07", with day and month only.
            _server.Answers.Add("2025-07-01 2025-07-31");
            deals.SelectPeriodCmd.Execute();
            // Items may still be null when the wait starts; with ?., null compared to 1 is false,
            // so the wait simply goes on.
            await ServerFixture.Until(() => deals.Subtitle == "Произвольный, 01.07 - 31.07" && deals.Items?.Count == 1);

            Assert.Equal("Петров Сергей Николаевич", deals.Items[0].ClientName);
            Assert.Equal("Активна", deals.Items[0].Status);
        }

        [Fact]
        public async Task CommissionListShowsTodaysRatesByComplexAndFindsThemByName()
        {
            var cabinet = await Cabinet();

            await Tap(cabinet.SelectionChangedCommand, CabinetItemType.Commission);
            var list = await _server.Shown<CommissionListViewModel>();
            // Complex rows carry no percent and are followed by their Квартиры and Коммерческие
            // помещения rows, which do. Балтийский квартал and Остров have no category rows, so
            // their percent is shown on their own row.
            Assert.Equal("Данные обновлены: 01.03.2025", list.DateTitle);
            Assert.Equal(new[] { "Невская гавань", "Квартиры", "Коммерческие помещения", "Московские высоты", "Квартиры", "Коммерческие помещения",
                "Балтийский квартал", "Остров" }, list.Items.Select(row => row.CategoryName));
            // Percents are expected with a dot decimal and a space before the sign, e.g. "3.5 %".
            Assert.Equal(new[] { "3.5 %", "5 %" }, list.Items.Skip(1).Take(2).Select(row => row.Percent));
            Assert.Equal(new[] { false, true, true, false, true, true, true, true }, list.Items.Select(row => row.ShowPercent));

            // The search runs through the command after SearchText is set. Lower-case "янтарь" is
            // expected to match the developer Янтарь Девелопмент and leave its two complexes.
            list.SearchText = "янтарь";
            list.SearchCommand.Execute();
            await ServerFixture.Until(() => list.Items.Count == 2);
            Assert.Equal(new[] { "Балтийский квартал", "Остров" }, list.Items.Select(row => row.CategoryName));
            Assert.All(list.Items, row => Assert.Equal("Янтарь Девелопмент", row.Developer));
        }

        [Fact]
        public async Task BookingAndTransactionHistoriesAreListed()
        {
            var cabinet = await Cabinet();

            // Bookings are opened directly rather than from the cabinet; Cabinet() above still
            // provides the sign-in.
            var bookings = await _server.Open<BookingViewModel>();
            var booking = bookings.Items.Single(item => item.ObjectTitle == "Московские высоты");
            // Flat type and area are joined as "Студия / 24.6 м2", with a dot in the area.
            Assert.Equal("Студия / 24.6 м2", booking.FlatTypeArea);
            Assert.Equal("7 700 000 ₽", Plain(booking.Cost));

            await Tap(cabinet.SelectionChangedCommand, CabinetItemType.Transactions);
            var transactions = await _server.Shown<TransactionsViewModel>();
            // Transactions are expected with the highest id first: 3003, 3002, 3001.
            Assert.Equal(new[] { "3003", "3002", "3001" }, transactions.Items.Select(row => row.TransactionId));
            Assert.Equal("Алексеева Марина Игоревна", transactions.Items[0].Name);
            // Only the start and end of the amount are checked, which leaves its digit grouping
            // open.
            Assert.StartsWith("120", transactions.Items[0].Amount);
            Assert.EndsWith(" руб.", transactions.Items[0].Amount);
        }

        [Fact]
        public async Task CommissionLimitKeepsOnlyAWholeNumber()
        {
            var limit = await _server.Open<CommissionLimitViewModel>();
            Assert.Equal("0", limit.Limit);

            // A fractional limit is refused with the generic error alert; the whole number that
            // follows is accepted.
            limit.Limit = "12.5";
            await Tap(limit.ChangeLimit);
            Assert.Contains("[alert] Произошла ошибка", Screen);
            limit.Limit = "150000";
            await Tap(limit.ChangeLimit);
            Assert.Contains("[alert] Успешно", Screen);

            // A new instance has to read the saved value back, which is why NotSame is checked
            // before the value.
            var reopened = await _server.Open<CommissionLimitViewModel>();
            Assert.NotSame(limit, reopened);
            Assert.Equal("150000", reopened.Limit);
        }

        [Fact]
        public async Task ReservationIsSentForAFlatAndAClientOfTheAgent()
        {
            await _server.SignIn();
            // The card opened is flat 101109; the last assertion of this test expects the sent
            // request to carry that same id.
            var card = await _server.Open<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(
                new ComplexDetailsNavigationArgs(101109, "Невская гавань", string.Empty, string.Empty));
            await card.BookCommand.ExecuteAsync();
            var form = await _server.Shown<SendReservationViewModel>();

            // The reply "2" is added before the client-type choice, and the test expects that
            // choice to lead to the agent's client list.
            _server.Answers.Add("2");
            form.SelectClientTypeCommand.Execute();
            var select = await _server.Shown<SelectClientViewModel>();
            // Archived clients must not be offered for a reservation.
            Assert.DoesNotContain(select.Items, client => client.Name == "Орлова Наталья Андреевна");
            select.SelectItemCommand.Execute(select.Items.Single(client => client.Name == "Петров Сергей Николаевич"));
            // Picking a client returns to the form and fills it. The wait ends once the form is on
            // top and Birthday is set.
            await ServerFixture.Until(() => _server.Presenter.Top == form && form.Birthday != null);
            Assert.Equal("Петров", form.Surname);
            Assert.Equal("Николаевич", form.Patronymic);
            // The form's phone is expected without the plus and with spaces between its groups.
            Assert.Equal("7 (921) 111 22 33", form.Phone);
            Assert.Equal("Мужской", form.Gender);

            // With the mortgage payment form chosen, saving without a credit manager must give the
            // "Заполните данные" alert.
            form.SelectMortgagePaymentFormCommand.Execute();
            await form.SaveCommand.ExecuteAsync();
            Assert.Contains("[alert] Заполните данные: Выберите кредитного менеджера", Screen);

            form.SelectCreditManagerCommand.Execute();
            var managers = await _server.Shown<CreditManagerListViewModel>();
            Assert.Equal(new[] { "Белова Ирина Сергеевна", "Григорьев Олег Викторович" }, managers.ItemsCollection.Select(item => item.Text));
            // Index 1 is Григорьев, by the order asserted above.
            await managers.SelectCommand.ExecuteAsync(managers.ItemsCollection[1]);
            await ServerFixture.Until(() => form.SelectedCreditManager?.FullName == "Григорьев Олег Викторович");

            await form.SaveCommand.ExecuteAsync();
            // The success alert names the complex, building and flat, and the screen then returns
            // to the flat's card.
            Assert.Contains("[alert] Готово: Заявка на бронирование отправлена: ЖК «Невская гавань», Корпус 1, кв. 9", Screen);
            await ServerFixture.Until(() => _server.Presenter.Top == card);

            var requests = await _server.Open<ReservationRequestsViewModel>();
            // The new request is expected first in the list, under review, with the flat id as a
            // string.
            var sent = requests.Items[0];
            Assert.Equal("Петров Сергей Николаевич", sent.ClientName);
            Assert.Equal("На рассмотрении", sent.Status);
            Assert.Equal("101109", sent.FlatId);
        }

        [Fact]
        public async Task ReservationOfASoldFlatIsRefusedAndTheFormStays()
        {
            await _server.SignIn();
            // Flat 101118 is opened straight into the form; no mortgage or credit manager is
            // chosen before saving.
            var form = await _server.Open<SendReservationViewModel, ReservationFlatNavArgs>(new ReservationFlatNavArgs(101118, false));
            // The issue-date picker cancelled leaves the date unset.
            form.DateSelectCommnd.Execute();
            Assert.Null(form.DateOfIssue);
            form.SelectClientCommand.Execute();
            var select = await _server.Shown<SelectClientViewModel>();
            select.SelectItemCommand.Execute(select.Items.Single(client => client.Name == "Алексеева Марина Игоревна"));
            await ServerFixture.Until(() => _server.Presenter.Top == form && form.Birthday != null);

            await form.SaveCommand.ExecuteAsync();

            // The refusal is shown as an alert, the form stays on top, and no request for 101118
            // may appear in the list.
            Assert.Contains("[alert] Объект уже продан", Screen);
            Assert.Same(form, _server.Presenter.Top);
            var requests = await _server.Open<ReservationRequestsViewModel>();
            Assert.DoesNotContain(requests.Items, item => item.FlatId == "101118");
        }

        [Fact]
        public async Task DeletedReservationLeavesTheRequestsList()
        {
            await _server.SignIn();
            var requests = await _server.Open<ReservationRequestsViewModel>();
            var request = requests.Items.Single(item => item.ClientName == "Смирнова Ольга Викторовна");

            // The deletion is called on the cabinet manager resolved from MvvmCross's IoC
            // container rather than through a screen; its returned message is expected to be
            // "Бронь отменена".
            var message = await Mvx.IoCProvider.Resolve<ICabinetManager>().DeleteReservationAsync(request.Entity.Id);

            Assert.Equal("Бронь отменена", message);
            // Opening the list again gives a new view model whose items must no longer include the
            // cancelled request.
            var reopened = await _server.Open<ReservationRequestsViewModel>();
            Assert.DoesNotContain(reopened.Items, item => item.ClientName == "Смирнова Ольга Викторовна");
        }

        [Fact]
        public async Task BasketFlatIsAddedSeenAndRemoved()
        {
            await _server.SignIn();
            var card = await _server.Open<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(
                new ComplexDetailsNavigationArgs(101106, "Невская гавань", string.Empty, string.Empty));
            Assert.False(card.IsFavorite);
            // Adding the flat to the basket is expected to set IsFavorite on the same card.
            await card.AddToCartCommand.ExecuteAsync();
            Assert.True(card.IsFavorite);
            await card.CloseCommand.ExecuteAsync();

            var basket = await _server.Open<BasketViewModel>();
            await ServerFixture.Until(() => basket.Items != null && !basket.Loading);
            // The row shows the flat number as "Кв. 6" and the cost grouped with no-break spaces,
            // which Plain turns into plain spaces before comparing.
            var flat = basket.Items.Single(item => item.FlatId == 101106);
            Assert.Equal("Кв. 6", flat.FlatNumber);
            Assert.Equal("Корпус 1", flat.BuildingTitle);
            Assert.Equal("9 110 000 ₽", Plain(flat.Cost));

            // The row is selected and the reply "y" is added before the delete command. The row
            // must be gone as soon as that command finishes.
            flat.Select.Execute();
            _server.Answers.Add("y");
            await basket.DeleteItemsCommand.ExecuteAsync();
            Assert.DoesNotContain(basket.Items, item => item.FlatId == 101106);

            // Back from a flat's card the basket reads the server again.
            var shown = basket.Items;
            await Tap(shown[0].FlatClickCommand);
            var other = await _server.Shown<ComplexDetailsViewModel>();
            await other.CloseCommand.ExecuteAsync();
            // A new Items list, not an edit of the old one, shows that the basket reloaded after
            // the card was closed.
            await ServerFixture.Until(() => basket.Items != shown && !basket.Loading);
            Assert.NotEmpty(basket.Items);
            Assert.DoesNotContain(basket.Items, item => item.FlatId == 101106);

            // A parking place picked blocks sharing until it is deleted.
            var parkingCard = await _server.Open<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(
                new ComplexDetailsNavigationArgs(101301, "Невская гавань", string.Empty, string.Empty, true, PropertyType.Parking));
            // Flat 101301 is opened as PropertyType.Parking, added from its card, and must then
            // appear in the open basket.
            await parkingCard.AddToCartCommand.ExecuteAsync();
            await parkingCard.CloseCommand.ExecuteAsync();
            await ServerFixture.Until(() => !basket.Loading && basket.Items.Any(item => item.FlatId == 101301));
            basket.Items.Single(item => item.FlatId == 101301).Select.Execute();
            // Sharing must be off while the parking row is selected, and back on once that row is
            // deleted.
            Assert.False(basket.IsShareEnabled);
            _server.Answers.Add("y");
            await basket.DeleteItemsCommand.ExecuteAsync();
            Assert.DoesNotContain(basket.Items, item => item.FlatId == 101301);
            Assert.True(basket.IsShareEnabled);
        }

        [Fact]
        public async Task ComparisonOfTwoToFourFlatsGivesItsResult()
        {
            var cabinet = await Cabinet();
            await Tap(cabinet.CompareCmd);
            var comparison = await _server.Shown<ComparisonViewModel>();
            // The wait needs at least two flats and a finished load, so Items[0] and Items[1] both
            // exist below.
            await ServerFixture.Until(() => comparison.Items?.Count >= 2 && !comparison.Loading);

            // With one flat selected, the count is below the 2 to 4 range, so the alert shows and
            // the list stays on top.
            comparison.Items[0].Select.Execute();
            await comparison.CompareCommand.ExecuteAsync();
            Assert.Contains("[alert] В сравнении должно присутствовать от 2 до 4 квартир", Screen);
            Assert.Same(comparison, _server.Presenter.Top);

            comparison.Items[1].Select.Execute();
            await comparison.CompareCommand.ExecuteAsync();
            var result = await _server.Shown<ComparisonResultViewModel>();
            // The result is an image address on getComparison that carries the comparison id and
            // ends with "&image=true".
            Assert.Contains("/api/getComparison?id=", result.ImageUrl);
            Assert.EndsWith("&image=true", result.ImageUrl);

            // Back on the list it reloads and keeps the flats chosen.
            await result.CloseCommand.ExecuteAsync();
            // After the result closes the list reloads, and the wait checks that exactly the two
            // chosen flats are still selected.
            await ServerFixture.Until(() => !comparison.Loading && comparison.Items.Count(item => item.IsSelected) == 2);
        }
    }
}
