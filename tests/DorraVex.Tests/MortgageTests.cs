/*
 * Drives the mortgage screens of the app the way a user would and checks what they show. Each test
 * opens a view model through the shared ServerFixture, sets its properties, and runs its commands.
 * Pickers and dialogs take their choices from the strings queued in _server.Answers, in the order
 * they are asked. Alerts and opened links are read back from _server.Screen, and
 * _server.Presenter.Top tells which screen is in front. Results that arrive asynchronously are
 * awaited with ServerFixture.Until, which polls a condition until it holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels.Cabinet.Flats.MortgageRequest;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items;
using DorraVex.Core.ViewModels.MortgageCalculator;
using DorraVex.Core.ViewModels.MortgageSection;
using DorraVex.Core.ViewModels.MortgageSection.FAQ;
using DorraVex.Core.ViewModels.MortgageSection.Memos;
using DorraVex.Core.ViewModels.MortgageSelection;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort;
using DorraVex.Core.ViewModels.MortgageSelection.MortgageType;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using DorraVex.Core.ViewModels.NavigationArgs.MortgageSelection;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Core.ViewModels.VideoLessons;
using MvvmCross;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// The mortgage calculator, the mortgage selection, memos, FAQ and video lessons, and the
    /// mortgage request from a new request to the banks' answers, through their screens against
    /// the server stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class MortgageTests
    {
        /// <summary>
        /// The fixture is shared by every test class in the collection, so its state outlives a
        /// single test; the constructor resets the device part of it before each test.
        /// </summary>
        private readonly ServerFixture _server;

        /// <summary>
        /// xUnit builds a new instance for each test, so ForgetDevice runs before every test in
        /// this class.
        /// </summary>
        public MortgageTests(ServerFixture server)
        {
            _server = server;
            _server.ForgetDevice();
        }

        [Fact]
        public async Task CalculatorSchedulesABankProgrammeWithAnEarlyPayment()
        {
            // The credit sum is the price minus the initial payment: 6,000,000 − 1,200,000 =
            // 4,800,000, which is the value checked as CreditSumString below.
            var calculator = await _server.Open<MortgageCalculatorViewModel>();
            calculator.SumString = "6 000 000";
            calculator.InitialPaymentString = "1 200 000";
            calculator.CreditTermString = "240";
            // The two queued answers are taken in order, the first by the bank picker and the
            // second by the programme picker.
            _server.Answers.Add("1", "1");
            await calculator.SelectBankCommand.ExecuteAsync();
            await calculator.SelectProgramCommand.ExecuteAsync();

            // Семейная ипотека of Банк «Северный» lends at 6 %: 4.8 mln over 240 months.
            await ServerFixture.Until(() => calculator.RateString == "6" && calculator.MonthlyPaymentString == 34388.69.ToFullCostWithRubleString());
            Assert.Equal("Банк «Северный»", calculator.BankName);
            Assert.Equal("Семейная ипотека", calculator.ProgramName);

            // The command's task is not awaited, so the test can go on and act on the result
            // screen it opens.
            _ = calculator.CalculateCommand.ExecuteAsync();
            var schedule = await _server.Shown<MortgageCalculatorResultViewModel>();
            // Months keeps only the month rows; the year rows in the same list are skipped, so 240
            // rows means one per month of the term.
            var months = Months(schedule);
            Assert.Equal(240, months.Count);
            // The first scheduled payment falls one month after today.
            Assert.Equal(DateTime.Today.AddMonths(1).Month, months[0].MonthDateTime.Month);
            Assert.Equal(34388.69.ToFullCostString(), months[0].PaymentString);
            // The last year header is the year of the 240th month from today.
            Assert.Equal(DateTime.Today.AddMonths(240).Year.ToString(), schedule.Items.OfType<MortgageCalculatorYearItem>().Last().YearString);
            Assert.Equal(4800000.0.ToFullCostWithRubleString(), schedule.CreditSumString);

            // A million paid early in the twelfth month, shortening the term.
            _server.Answers.Add($"{months[11].MonthDateTime:yyyy-MM-dd} 1000000 0 true false");
            // Selecting a month opens the early-payment dialog, which reads the queued answer:
            // that month's date, the sum, a rate of 0 and two flags. With the first flag true, the
            // note and the "Уменьшение срока" entry below show the term was shortened.
            schedule.SelectionChangedCommand.Execute(months[11]);
            await ServerFixture.Until(() => schedule.EarlyPaymentNote?.Contains("Срок кредита сократился") == true);
            var shortened = Months(schedule);
            // A shorter term leaves fewer month rows than the original 240.
            Assert.True(shortened.Count < 240);
            // The twelfth row (index 11) is the month of the early payment, so it carries the
            // term-reduction icon.
            Assert.True(shortened[11].ShowMinTermIcon);
            Assert.StartsWith("Общая сумма кредита уменьшилась на", schedule.EarlyPaymentNote);

            // The early payment made on the schedule is only checked on the calculator after the
            // schedule closes, through HasEarlyPays and EarlyPays.
            await schedule.CloseAsync();
            await ServerFixture.Until(() => calculator.HasEarlyPays);
            Assert.Equal("Уменьшение\nсрока", calculator.EarlyPays.Single().TypeString);
            // The entry's date is the chosen month written as MM.yyyy.
            Assert.Equal(months[11].MonthDateTime.ToString("MM.yyyy"), calculator.EarlyPays.Single().DateString);
        }

        [Fact]
        public async Task CalculatorRefusesAnInitialPaymentAboveThePrice()
        {
            // With the initial payment of 6,000,000 above the price of 5,000,000, the calculation
            // must stop before a schedule is opened.
            var calculator = await _server.Open<MortgageCalculatorViewModel>();
            calculator.SumString = "5 000 000";
            calculator.InitialPaymentString = "6 000 000";
            calculator.CreditTermString = "120";
            calculator.RateString = "7,5";

            await calculator.CalculateCommand.ExecuteAsync();

            Assert.Equal("Первоначальный взнос должен быть меньше стоимости недвижимости", calculator.InitialPaymentError);
            // The same message is set on the field and raised as an alert, which the Screen log
            // records with the "[alert]" prefix.
            Assert.Contains("[alert] Первоначальный взнос должен быть меньше стоимости недвижимости", _server.Screen.ToString());
            // The calculator stays on top, so no result screen was pushed.
            Assert.Same(calculator, _server.Presenter.Top);
            // A null payment string counts as empty here, so the assert passes whether the field
            // stayed unset or was cleared.
            Assert.Empty(calculator.MonthlyPaymentString ?? string.Empty);
        }

        [Fact]
        public async Task CalculatorLowersThePaymentAfterAnEarlyPaymentOrANewRate()
        {
            // The credit is 3,000,000 − 600,000 = 2,400,000 over 120 months at 10 %.
            var calculator = await _server.Open<MortgageCalculatorViewModel>();
            calculator.SumString = "3 000 000";
            calculator.InitialPaymentString = "600 000";
            calculator.CreditTermString = "120";
            calculator.RateString = "10";
            _ = calculator.CalculateCommand.ExecuteAsync();
            var schedule = await _server.Shown<MortgageCalculatorResultViewModel>();
            var months = Months(schedule);

            // The first flag is false here, so the 500,000 paid in the sixth month lowers the
            // later payments and keeps the term at 120 months.
            _server.Answers.Add($"{months[5].MonthDateTime:yyyy-MM-dd} 500000 0 false false");
            schedule.SelectionChangedCommand.Execute(months[5]);
            await ServerFixture.Until(() => Months(schedule)[5].ShowMinPayIcon);
            Assert.Equal(120, Months(schedule).Count);
            // months still holds the rows read before the early payment, so this compares the new
            // seventh payment with the old one.
            Assert.True(Payment(Months(schedule)[6]) < Payment(months[6]));

            // The payment of month 24 after the first early payment is kept as the baseline for
            // the rate change.
            var lowered = Payment(Months(schedule)[23]);
            // A sum of 0 with a rate of 7.5 makes this answer a rate change from the 24th month
            // rather than an early payment.
            _server.Answers.Add($"{months[23].MonthDateTime:yyyy-MM-dd} 0 7.5 false false");
            // The new rows are used, but the queued date comes from the old list; both give the
            // same dates because the term is still 120 months.
            schedule.SelectionChangedCommand.Execute(Months(schedule)[23]);
            await ServerFixture.Until(() => Months(schedule)[23].ShowPercentIcon);
            Assert.Equal(120, Months(schedule).Count);
            Assert.True(Payment(Months(schedule)[24]) < lowered);

            await schedule.CloseAsync();
            // Both changes come back to the calculator as early-pay entries, in the order they
            // were made.
            await ServerFixture.Until(() => calculator.EarlyPays.Count == 2);
            Assert.Equal(new[] { "Уменьшение\nплатежа", "Изменение\nставки" }, calculator.EarlyPays.Select(pay => pay.TypeString));
            // Replacing the comma keeps the check independent of the culture's decimal separator.
            Assert.Equal("7.5%", calculator.EarlyPays[1].AmountString.Replace(',', '.'));
        }

        [Fact]
        public async Task SelectionListsOffersSortsThemAndNarrowsThemToAMortgageType()
        {
            // The offers are for flat 101103, the flat whose card SearchObjectsTests checks.
            var offers = await _server.Open<AllMortgageOffersViewModel, AllMortgageOffersArgs>(
                new AllMortgageOffersArgs(101103, null) { SubTitle = "Невская гавань, кв. 3" });
            Assert.Equal(new[] { "Народный ипотечный банк", "Банк «Северный»", "Балтийский банк" }, offers.AllOffers.Select(bank => bank.BankName));
            // The rate text may use a comma or a point depending on culture, so it is normalised
            // before comparing.
            Assert.Equal("5.8 %", offers.AllOffers[0].RateFrom.Replace(',', '.'));

            offers.ChangeSortCommand.Execute(null);
            var sorts = await _server.Shown<MortgageOffersSortListViewModel>();
            // Choosing a descending price sort changes both the sort caption and the order of
            // banks, which the wait checks together.
            await sorts.SelectCommand.ExecuteAsync(sorts.ItemsCollection.Single(sort => sort.Text == "По цене (сначала дороже)"));
            await ServerFixture.Until(() => offers.SortText == "Отсортированно по убыванию цены" && offers.AllOffers[0].BankName == "Банк «Северный»");
            Assert.Equal(new[] { "Банк «Северный»", "Народный ипотечный банк", "Балтийский банк" }, offers.AllOffers.Select(bank => bank.BankName));

            offers.ChangeMortgageFilterCommand.Execute(null);
            var filter = await _server.Shown<MortgageSelectionViewModel>();
            filter.SelectMortgageTypeCommand.Execute();
            var types = await _server.Shown<MortgageTypeListViewModel>();
            // Reset clears any types chosen before, so only the IT type picked next is in the
            // filter.
            types.ResetCommand.Execute(null);
            await types.SelectCommand.ExecuteAsync(types.ItemsCollection.Single(type => type.Text == "IT-ипотека"));
            // This closes the type list and hands the chosen type back to the selection screen,
            // which shows it as MortgageType.
            await types.CloseWithSelectedDataCommand.ExecuteAsync();
            await ServerFixture.Until(() => filter.MortgageType == "IT-ипотека");
            // Applying the filter reloads the offers list, which then shrinks to the one bank with
            // that programme.
            await filter.ApplyCommand.ExecuteAsync();
            await ServerFixture.Until(() => offers.AllOffers.Count == 1);
            Assert.Equal("Балтийский банк", offers.AllOffers[0].BankName);

            offers.OpenBankOffersCommand.Execute(offers.AllOffers[0]);
            var bank = await _server.Shown<BankMortgageOffersViewModel>();
            Assert.Equal("Балтийский банк", bank.Title);
            Assert.Equal("IT-ипотека", bank.BankOffers.Single().ProgramName);
            // The rate text uses a comma here and is compared as is, so this check depends on the
            // formatting of the culture in use.
            Assert.Equal("6,0 %", bank.BankOffers.Single().Rate);
        }

        [Fact]
        public async Task MortgageMenuShowsFaqAndMemosAndVideoLessonsOpen()
        {
            var menu = await _server.Open<MortgageMainViewModel>();
            // Each menu command opens its screen, which the test closes before opening the next.
            await menu.FAQCmd.ExecuteAsync();
            var faq = await _server.Shown<FAQViewModel>();
            var question = faq.Items.Cast<FAQItemViewModel>().Single(item => item.Title == "В какие банки уходит заявка?");
            Assert.StartsWith("Во все банки", question.Answer);
            await faq.CloseAsync();

            await menu.MemoCmd.ExecuteAsync();
            var memos = await _server.Shown<MemosViewModel>();
            Assert.Equal(new[] { "Подготовка к сделке", "Документы заёмщика" }, memos.Sections.Select(section => section.Title));
            // Clicking the first bank row expands it, inserting its two memos right after it, as
            // the order in the next assert shows.
            memos.Banks[0].ClickCommand.Execute(null);
            Assert.Equal(new[] { "Банк «Северный»", "Документы для семейной ипотеки", "Порядок регистрации сделки", "Балтийский банк", "Народный ипотечный банк" },
                memos.Banks.Select(row => row.Title));
            // After the expansion, index 1 is the first memo rather than a bank, and clicking it
            // opens the document.
            memos.Banks[1].ClickCommand.Execute(null);
            var memo = await _server.Shown<OpenDocumentViewModel>();
            Assert.Equal("Документы для семейной ипотеки", memo.Title);
            // The memo URL is a local file path, and the file must begin with the PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(memo.Url));

            // The video lessons screen is opened on its own rather than from the mortgage menu.
            var lessons = await _server.Open<VideoLessonsViewModel>();
            Assert.Equal(new[] { "Расчёт ипотеки в калькуляторе", "Подача заявки на ипотеку", "Бронирование квартиры" },
                lessons.Items.OfType<VideoItem>().Select(video => video.VideoTitle));
            lessons.Items.OfType<VideoItem>().First().ClickCommand.Execute(null);
            // Clicking a lesson opens its link outside the app, and the Screen log records it with
            // the "[open url]" prefix.
            await ServerFixture.Until(() => _server.Screen.ToString().Contains("[open url] https://video.estate-api.example/lessons/mortgage-calculator"));
        }

        [Fact]
        public async Task RequestIsFilledSentToBanksAndShowsTheirAnswers()
        {
            // Mortgage requests need a signed-in user.
            await _server.SignIn();
            var requests = await _server.Open<MortgageRequestsViewModel>();
            requests.CreateRequestCommand.Execute(null);
            var newRequest = await _server.Shown<NewMortgageRequestViewModel>();
            newRequest.FullName = "Соколова Мария Игоревна";
            newRequest.Phone = "7 (921) 555-12-34";
            newRequest.SelectFlatCommand.Execute(null);
            // The flats screen lists groups; the first group's own flats load asynchronously, so
            // the test waits until they arrive.
            var flats = (await _server.Shown<FlatsViewModel>()).Items[0];
            await ServerFixture.Until(() => flats.Items?.Count > 0);
            flats.ClickItemCommand.Execute(flats.Items[0]);
            // Clicking a flat returns it to the new-request screen asynchronously, and sending is
            // only done once Flat is set.
            await ServerFixture.Until(() => newRequest.Flat != null);
            newRequest.SendCommand.Execute(null);
            // Sending the new request opens the form to fill; in it, item 1 is the borrower
            // section and item 2 is the credit information.
            var fill = await _server.Shown<FillMortgageRequestViewModel>();

            fill.ItemClickCommand.Execute(fill.Items[1]);
            var borrower = await _server.Shown<FillBorrowerViewModel>();

            // Borrower items 0, 1, 2, 4 and 5 are the personal data, work, estates, passport and
            // documents forms.
            borrower.ItemClickCommand.Execute(borrower.Items[0]);
            var personal = await _server.Shown<FillPersonalInformationViewModel>();
            personal.Surname = "Соколова";
            personal.Name = "Мария";
            personal.Patronymic = "Игоревна";
            // The three answers are taken in order by the birthday, gender and nationality pickers
            // awaited below.
            _server.Answers.Add("1990-05-14", "2", "1");
            await personal.BirthdaySelectCommnd.ExecuteAsync();
            await personal.GenderSelectCommnd.ExecuteAsync();
            await personal.NationalitySelectCommnd.ExecuteAsync();
            personal.Phone = "79215551234";
            personal.Email = "m.sokolova@mail.ru";
            // Saving the personal data form is what lets its borrower item count as completed.
            await personal.SaveCommand.ExecuteAsync();

            borrower.ItemClickCommand.Execute(borrower.Items[1]);
            var works = await _server.Shown<FillWroksViewModel>();
            // The one answer is taken by the employment type picker of the first work entry.
            _server.Answers.Add("1");
            await works.Items[0].EmploymentTypeSelectCommnd.ExecuteAsync();
            works.Items[0].OrganisationName = "ООО «Балтийские системы»";
            works.Items[0].Position = "Инженер";
            works.Items[0].Income = "180000";
            works.Items[0].OrgInn = "7801234567";
            await works.SaveCommand.ExecuteAsync();

            borrower.ItemClickCommand.Execute(borrower.Items[2]);
            var estates = await _server.Shown<FillEstatesViewModel>();
            estates.Items[0].Name = "Дачный дом";
            estates.Items[0].Region = "Ленинградская область";
            estates.Items[0].BuyYear = 2015;
            await estates.SaveCommand.ExecuteAsync();

            borrower.ItemClickCommand.Execute(borrower.Items[4]);
            var passport = await _server.Shown<FillPassportViewModel>();
            passport.SeriaDoc = "4012";
            passport.NumDoc = "345678";
            passport.IssuedBy = "ГУ МВД России по г. Санкт-Петербургу";
            // The queued date is taken by the issue date picker, which is run without awaiting.
            _server.Answers.Add("2010-06-01");
            passport.DateSelectCommnd.Execute(null);
            passport.KodPodrazd = "780-001";
            passport.AddressReg = "Санкт-Петербург, ул. Садовая, 10, кв. 5";
            passport.INN = "781234567890";
            passport.Snils = "123-456-789 01";
            await passport.SaveCommand.ExecuteAsync();

            borrower.ItemClickCommand.Execute(borrower.Items[5]);
            var documents = await _server.Shown<FillDocumentsViewMode>();
            var passportPages = documents.Documents.Single(type => type.Title == "Паспорт (все страницы)");
            // The add-photo command takes two answers in turn, "2" and then the path of the file
            // Photo writes.
            _server.Answers.Add("2", Photo());
            await passportPages.AddPhotoCommand.ExecuteAsync();
            await ServerFixture.Until(() => passportPages.PhotoItems.Count == 1);
            // The uploaded photo is shown from the server's mortgage file address, not from the
            // local path.
            Assert.Contains("/api/getMortgageFile?name=", passportPages.PhotoItems[0].ImageUrl);
            await documents.CloseAsync();

            // Every borrower item except the Transports one must be marked completed before the
            // borrower form closes.
            await ServerFixture.Until(() => borrower.Items.Where(item => item.ItemType != FillingItemType.Transports).All(item => item.IsCompleted));
            await borrower.CloseAsync();

            fill.ItemClickCommand.Execute(fill.Items[2]);
            var credit = await _server.Shown<FillCreditInformationViewModel>();
            // The three answers go, in order, to the city, target and payment date pickers.
            _server.Answers.Add("1", "1", "15");
            await credit.CitySelectCommand.ExecuteAsync();
            await credit.TargetSelectCommand.ExecuteAsync();
            await credit.PaymentDateSelectCommnd.ExecuteAsync();
            credit.FlatCost = "13 300 000";
            credit.Sum = "10 000 000";
            await credit.SaveCommand.ExecuteAsync();

            // Adding a co-borrower is what makes the co-borrower item appear in the form.
            fill.AddCoborrowerCommand.Execute(null);
            var coBorrower = await _server.Shown<FillCoBorrowerViewModel>();
            coBorrower.FullName = "Соколов Андрей Викторович";
            coBorrower.RegisterAddress = "Санкт-Петербург, ул. Садовая, 10, кв. 5";
            coBorrower.INN = "781234567891";
            coBorrower.SendCommand.Execute(null);
            // Sending the form is only possible once the co-borrower item exists, both sections
            // are completed and SendCommand reports it can run.
            await ServerFixture.Until(() => fill.Items.Any(item => item.ItemType == FillingItemType.CoBorrower)
                                            && fill.Items[1].IsCompleted && fill.Items[2].IsCompleted && fill.SendCommand.CanExecute(null));

            fill.SendCommand.Execute(null);
            // Sending returns to the requests list, which must also hold the new request before it
            // is read.
            await ServerFixture.Until(() => _server.Presenter.Top == requests && requests.Items?.Any(item => item.Client == "Соколова Мария Игоревна") == true);
            var sent = requests.Items.Single(item => item.Client == "Соколова Мария Игоревна");
            Assert.Equal("Соколова Мария Игоревна", sent.Client);
            Assert.Equal("На рассмотрении в банках", sent.Status);

            requests.ItemClickCommand.Execute(sent);
            var answers = await _server.Shown<MortgageBankRequestsViewModel>();
            Assert.Equal("Соколова Мария Игоревна", answers.Client);
            Assert.Equal("Иванов Иван", answers.AgencyManager);
            // Only the presence of a mortgage manager is checked, not the name.
            Assert.False(string.IsNullOrEmpty(answers.MortgageManager));
            // 10 mln of 13.3 mln leaves a 24.8 % down payment: too little for the family programme
            // of Народный ипотечный банк, enough for its standard one.
            Assert.Equal(new[] { "Банк «Северный»", "Балтийский банк", "Народный ипотечный банк" }, answers.Items.Select(bank => bank.Bank));
            // Every bank the request went to shows the same "sent to bank" status.
            Assert.All(answers.Items, bank => Assert.Equal("Отправлена в банк", bank.Status));
        }

        [Fact]
        public async Task IncompleteOrRepeatedRequestsGoNowhere()
        {
            await _server.SignIn();
            // The request is registered through the manager, and its token is enough to open its
            // forms directly.
            var token = await Register("Орлова Анна Павловна", "79215550001", 101103);

            // Nothing has been filled yet, so the form must refuse to send and the borrower item
            // must not be completed.
            var fill = await _server.Open<FillMortgageRequestViewModel, MortgageRequestNavigationArgs>(new MortgageRequestNavigationArgs { Token = token });
            Assert.False(fill.SendCommand.CanExecute(null));
            Assert.False(fill.Items[1].IsCompleted);
            fill.ItemClickCommand.Execute(fill.Items[2]);
            var credit = await _server.Shown<FillCreditInformationViewModel>();
            credit.FlatCost = "13 300 000";
            // A credit sum of 14,000,000 above the flat cost of 13,300,000 is refused with an
            // alert, and the credit form stays on top.
            credit.Sum = "14 000 000";
            await credit.SaveCommand.ExecuteAsync();
            Assert.Contains("[alert] Сумма кредита не может быть больше стоимости квартиры", _server.Screen.ToString());
            Assert.Same(credit, _server.Presenter.Top);

            // The same client and flat once more: no second request is started.
            var requests = await _server.Open<MortgageRequestsViewModel>();
            requests.CreateRequestCommand.Execute(null);
            var newRequest = await _server.Shown<NewMortgageRequestViewModel>();
            newRequest.FullName = "Орлова Анна Павловна";
            newRequest.Phone = "7 (921) 555-00-01";
            newRequest.SelectFlatCommand.Execute(null);
            var flats = (await _server.Shown<FlatsViewModel>()).Items[0];
            await ServerFixture.Until(() => flats.Items?.Count > 0);
            // The flat is chosen by id 101103, the same flat as the registered request, so that
            // client and flat repeat.
            flats.ClickItemCommand.Execute(flats.Items.Single(flat => flat.RecentFlat.Id == "101103"));
            await ServerFixture.Until(() => newRequest.Flat != null);
            // The command is cast to IMvxAsyncCommand so the test can await it and then check that
            // no fill screen was opened.
            await ((MvvmCross.Commands.IMvxAsyncCommand)newRequest.SendCommand).ExecuteAsync();
            Assert.Same(newRequest, _server.Presenter.Top);
        }

        [Fact]
        public async Task WrongEmailAndPassportSeriesAreRefusedBeforeSaving()
        {
            await _server.SignIn();
            var token = await Register("Орлов Пётр Сергеевич", "79215550000", 101105);
            // The manager is resolved to read back afterwards what, if anything, the refused saves
            // stored.
            var manager = Mvx.IoCProvider.Resolve<IMortgageRequestManager>();
            var request = new MortgageRequestNavigationArgs { Token = token };

            var personal = await _server.Open<FillPersonalInformationViewModel, MortgageRequestNavigationArgs>(request);
            // An e-mail without "@" is refused with the format message before anything is saved.
            personal.Email = "orlov.mail.ru";
            await personal.SaveCommand.ExecuteAsync();
            Assert.Contains("[alert] Заполните данные: Неверный формат e-mail", _server.Screen.ToString());
            Assert.Same(personal, _server.Presenter.Top);

            var passport = await _server.Open<FillPassportViewModel, MortgageRequestNavigationArgs>(request);
            // A series of three digits breaks the four-digit rule, even though the other passport
            // fields are filled.
            passport.SeriaDoc = "401";
            passport.NumDoc = "345678";
            passport.KodPodrazd = "780-001";
            passport.INN = "781234567890";
            passport.Snils = "12345678901";
            await passport.SaveCommand.ExecuteAsync();
            Assert.Contains("[alert] Серия паспорта должна состоять из 4 цифр", _server.Screen.ToString());
            Assert.Same(passport, _server.Presenter.Top);

            // Both reads return null for the token, so neither refused form stored any data.
            Assert.Null(await manager.GetPersonalInfoAsync(token));
            Assert.Null(await manager.GetPassportDataAsync(token));
        }

        /// <summary>
        /// Leaves out the year header rows, such as MortgageCalculatorYearItem, so indexes count
        /// months from 0.
        /// </summary>
        private static List<MortgageCalculatorItemViewModel> Months(MortgageCalculatorResultViewModel schedule)
            => schedule.Items.OfType<MortgageCalculatorItemViewModel>().ToList();

        /// <summary>
        /// Parses the formatted payment text to a whole number and throws with that text when it
        /// cannot be parsed, so a failed comparison shows the unreadable string.
        /// </summary>
        private static int Payment(MortgageCalculatorItemViewModel month)
            => month.PaymentString.TryParseCostInt(out var payment) ? payment : throw new FormatException(month.PaymentString);

        /// <summary>
        /// A request in filling, started through the manager as the new-request screen starts it.
        /// </summary>
        private static async Task<string> Register(string fullName, string phone, int flatId)
        {
            // The status check gives the ClientId for this phone and flat, which registration
            // needs together with the name; the returned token points at the new request.
            var manager = Mvx.IoCProvider.Resolve<IMortgageRequestManager>();
            var status = await manager.CheckMortgageStatusAsync(flatId, phone);
            return (await manager.RegistrationMortgageRequestAsync(fullName, status.ClientId, flatId)).Token;
        }

        /// <summary>
        /// A one-pixel PNG in a folder of its own, as a photo picked from the gallery.
        /// </summary>
        private static string Photo()
        {
            // A new folder named with a GUID on each call keeps photos from different tests or
            // runs apart, even though the file name is always passport.png.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorravex-photo-" + Guid.NewGuid().ToString("N")));
            var path = Path.Combine(folder.FullName, "passport.png");
            File.WriteAllBytes(path, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            return path;
        }
    }
}
