/*
 * Runs the composed app against the shared ServerFixture, one test at a time, from the splash
 * through sign-in, the main page, the side menu and logout. Each test gets a reset device from the
 * constructor. It then signs in by reading the code from the server log, or reaches screens
 * through navigation or a full app start, and waits on the presenter's top screen with Shown or
 * Until. Assertions read what was written to Screen, what the server logged, and the Preferences
 * and AppSettings left behind. Scripted Answers feed the confirm prompts in order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.About;
using DorraVex.Core.ViewModels.Cabinet;
using DorraVex.Core.ViewModels.Cities;
using DorraVex.Core.ViewModels.Contacts;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Core.ViewModels.Idea;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Core.ViewModels.LifeComplexNear;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.MortgageSection;
using DorraVex.Core.ViewModels.Onboardings;
using DorraVex.Core.ViewModels.QuickTour;
using DorraVex.Core.ViewModels.Rating;
using DorraVex.Core.ViewModels.SearchApartments.Search;
using DorraVex.Core.ViewModels.SearchBuildings;
using DorraVex.Core.ViewModels.SpecialOffers;
using DorraVex.Core.ViewModels.VideoLessons;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// The start: the splash's choice of first screen, sign-in by phone and e-mail, trial
    /// access and the partner page, the update prompt and new-app banner, the main page's tabs, the
    /// side menu and logout.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class StartTests
    {
        /// <summary>
        /// The collection fixture is one instance shared by every test in the server collection, so
        /// its presenter stack, Answers, Screen and Preferences carry over from test to test unless
        /// they are cleared.
        /// </summary>
        private readonly ServerFixture _server;

        public StartTests(ServerFixture server)
        {
            _server = server;
            // xUnit builds a new instance for each test, so this runs before every test: it closes
            // open screens, clears Preferences, restores Internet access, drops leftover answers
            // and empties Screen. ServerLog keeps growing, which is why LastCode takes the last
            // match.
            _server.ForgetDevice();
        }

        /// <summary>
        /// The confirm text that each launch's update check writes to Screen; Launched counts how
        /// many times it appears.
        /// </summary>
        private const string UpdatePrompt = "[confirm] Появилась новая версия!";

        /// <summary>
        /// Starts at zero with each test instance, just as ForgetDevice empties Screen, so the k-th
        /// launch in a test is matched by the k-th prompt.
        /// </summary>
        private int _launches;

        /// <summary>
        /// Starts the app as the device does, with no screen open: the splash decides after its 4 s.
        /// </summary>
        private async Task Launch()
        {
            // Unlike ForgetDevice, this keeps Preferences, Answers and Screen, so a second launch
            // in the same test sees what the first one stored.
            foreach (var screen in _server.Presenter.Screens)
                _server.Presenter.Close(screen);
            // Counted before the start so that Launched waits for this launch's prompt and not an
            // earlier one.
            _launches++;
            // The splash picks the next screen later, so callers wait for it with Launched rather
            // than relying on this task alone.
            await Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
        }

        /// <summary>
        /// Waits for the screen the splash opens and for the update prompt that runs beside it, then
        /// leaves the splash, as a launcher screen is left, so that no later test wakes it.
        /// </summary>
        private async Task<TViewModel> Launched<TViewModel>() where TViewModel : class, IMvxViewModel
        {
            // Shown polls for up to 15 s, which covers the splash's 4 s wait.
            var screen = await _server.Shown<TViewModel>();
            // Splitting on the prompt gives one more piece than there are prompts. After two
            // launches that wrote two prompts, the text splits into 3 pieces, and 3 - 1 = 2 >= 2.
            // Counting the prompts, instead of checking that one exists, keeps a second launch
            // from passing on the first launch's prompt.
            await ServerFixture.Until(() => _server.Screen.ToString().Split(UpdatePrompt).Length - 1 >= _launches);
            // Only splash screens are closed. The target screen and anything under it, such as the
            // new-app banner, stay for the test.
            foreach (var splash in _server.Presenter.Screens.OfType<SplashViewModel>())
                _server.Presenter.Close(splash);
            return screen;
        }

        [Fact]
        public async Task FirstLaunchTakesTheQuickTourAndALaterOneGoesToLogin()
        {
            // Each launch asks about the newer server version; "Нет" leaves the store closed.
            _server.Answers.Add("y", "y");
            // Preferences were just cleared, so this is a first launch and the splash opens the
            // quick tour.
            await Launch();
            var tour = await Launched<QuickTourViewModel>();
            await tour.NextCommand.ExecuteAsync();
            Assert.True(tour.IsLastPage);
            // Next on the last page leaves the tour and goes to login.
            await tour.NextCommand.ExecuteAsync();
            await _server.Shown<LoginViewModel>();

            // The second launch keeps the first launch's Preferences, so the tour is skipped and
            // the app goes straight to login.
            await Launch();
            await Launched<LoginViewModel>();

            Assert.DoesNotContain(_server.Presenter.Screens, screen => screen is QuickTourViewModel);
            // Neither scripted answer is "Да", so the store's text never reaches Screen.
            Assert.DoesNotContain("[app store]", _server.Screen.ToString());
        }

        [Fact]
        public async Task LaunchWithASessionShowsTheStoriesThenTheMainPageAndItsFiveTabs()
        {
            await _server.SignIn();
            // With a session stored and the first-launch flag off, the splash goes to the stories
            // instead of the quick tour.
            Preferences.Set("IsFirstLaunchKey", false);
            await Launch();

            // The running advertising story; the expired one is left out.
            var stories = await Launched<OnBoardingViewModel>();
            // "1 / 1" means only one story slide is shown, so a single Next leaves the stories.
            Assert.Equal("1 / 1", stories.Progress);
            Assert.Equal("Скидка 5% на квартиры в ЖК «Невская гавань»", stories.CurrentSlide.Title);
            await stories.NextCommand.ExecuteAsync();

            var main = await _server.Shown<MainViewModel>();
            // The seed agent's phone gets no new-app banner, unlike 79117654321 in
            // NewAppBannerShowsForTheAgentsTheServerNames.
            Assert.DoesNotContain(_server.Presenter.Screens, screen => screen is NewAppViewModel);
            var tabs = new[]
            {
                ("tab_search", typeof(SearchBuildingsViewModel)), ("tab_basket", typeof(BasketViewModel)),
                ("tab_mortgage", typeof(MortgageMainViewModel)), ("tab_cabinet", typeof(CabinetMainViewModel)),
                ("tab_more", typeof(SideMenuViewModel)),
            };
            foreach (var (tab, page) in tabs)
            {
                await ((IMvxAsyncCommand<string>)main.BottomNavigationItemSelectedCommand).ExecuteAsync(tab);
                Assert.IsType(page, _server.Presenter.Top);
                // Closing each tab page before choosing the next keeps the main page underneath,
                // so each IsType check sees only the tab just chosen.
                await _server.Navigation.Close(_server.Presenter.Top);
            }
            Assert.Equal("Иванов Иван", AppSettings.Name);
        }

        [Fact]
        public async Task PhoneLoginRefusesAWrongCodeAndLandsOnTheMainPage()
        {
            var login = await _server.Open<LoginViewModel>();
            // The number is typed with formatting. The last assertion shows it stored as the
            // digits 79001234567.
            login.LoginData = "+7 (900) 123 45 67";
            await login.ReceiveCodeCommand.ExecuteAsync();
            var confirm = await _server.Shown<ConfirmPhoneViewModel>();

            // The fourth digit submits the code.
            confirm.Code = "0000";
            // The test waits for the command to finish as well as for the flag, so the alert has
            // been written before the assertions read Screen.
            await ServerFixture.Until(() => confirm.IsIncorrectCode && !confirm.ConfirmCodeCommand.IsExecuting);
            Assert.Equal("Неверный код", confirm.IncorrectMessage);
            Assert.Contains("[alert] Неверный код", _server.Screen.ToString());
            Assert.Same(confirm, _server.Presenter.Top);

            // Setting a four-digit code submits it again. LastCode takes the newest code the
            // server logged for this phone.
            confirm.Code = _server.LastCode("79001234567");
            var tutorial = await _server.Shown<OnBoardingViewModel>();
            Assert.Equal("Ищите квартиры с фильтрами и на карте", tutorial.CurrentSlide.Title);
            // A first sign-in shows the tutorial, and it takes two Next presses to reach the main
            // page.
            await tutorial.NextCommand.ExecuteAsync();
            await tutorial.NextCommand.ExecuteAsync();
            await _server.Shown<MainViewModel>();
            Assert.NotEmpty(AppSettings.Token);
            Assert.Equal("79001234567", Preferences.Get("SavedPhoneNumber", string.Empty));
        }

        [Fact]
        public async Task EmailLoginRefusesAnEmptyOrUnknownAddressAndSignsInByTheCode()
        {
            var login = await _server.Open<LoginViewModel>();
            login.IsLoginByPhone = false;
            // A whitespace-only address leaves CanReceiveCode false, and running the command
            // anyway leaves the login screen on top.
            login.LoginData = " ";
            Assert.False(login.CanReceiveCode);
            await login.ReceiveCodeCommand.ExecuteAsync();
            Assert.Same(login, _server.Presenter.Top);

            login.LoginData = "nobody@example.ru";
            await login.ReceiveCodeCommand.ExecuteAsync();
            Assert.Contains("[alert] Пользователь не найден", _server.Screen.ToString());
            Assert.Same(login, _server.Presenter.Top);

            login.LoginData = "agent@example.ru";
            await login.ReceiveCodeCommand.ExecuteAsync();
            var confirm = await _server.Shown<ConfirmEmailViewModel>();
            // The code is read from the log entry keyed by the e-mail address instead of a phone
            // number.
            confirm.Code = _server.LastCode("agent@example.ru");
            var tutorial = await _server.Shown<OnBoardingViewModel>();
            await tutorial.NextCommand.ExecuteAsync();
            await tutorial.NextCommand.ExecuteAsync();
            await _server.Shown<MainViewModel>();
            Assert.Equal("agent@example.ru", AppSettings.Email);
        }

        [Fact]
        public async Task TrialRequestNeedsEveryFieldAndIsMailed()
        {
            var login = await _server.Open<LoginViewModel>();
            await ((IMvxAsyncCommand)login.TrialCommand).ExecuteAsync();
            var trial = await _server.Shown<TrialViewModel>();
            trial.City = "Москва";
            trial.Name = "Сидоров Пётр";
            trial.Phone = "+7 916 555 44 33";
            // Email is still empty, so the request is refused and the trial screen stays open.
            await trial.SendDataCommand.ExecuteAsync();
            Assert.Contains("[alert] Заполните все поля", _server.Screen.ToString());
            Assert.Same(trial, _server.Presenter.Top);

            // The trailing space is absent from the logged mail below, so the address is trimmed
            // before it is sent.
            trial.Email = "petr@example.ru ";
            await trial.SendDataCommand.ExecuteAsync();

            Assert.Contains("[alert] Заявка на пробный доступ отправлена. Мы свяжемся с вами.", _server.Screen.ToString());
            Assert.Same(login, _server.Presenter.Top);
            // The server logs the mailed request as tab-separated label and value lines.
            Assert.Contains("ФИО\tСидоров Пётр\nТелефон\t+7 916 555 44 33\nEmail\tpetr@example.ru", _server.ServerLog.ToString());
        }

        [Fact]
        public async Task BecomePartnerShowsTheServersTextAndLeadsToLogin()
        {
            var login = await _server.Open<LoginViewModel>();
            await login.BecomePartnerCommand.ExecuteAsync();
            var partner = await _server.Shown<BecomePartnerViewModel>();

            Assert.Equal("Станьте нашим партнёром и продавайте квартиры в новостройках", partner.TextTitle);
            Assert.Equal("https://static.estate-api.example/partner.png", partner.ImageLink);
            // Shown has already awaited InitializeTask, so the server's text has loaded by this
            // point.
            Assert.False(partner.Loading);
            await partner.NavigateToLoginCommand.ExecuteAsync();
            Assert.IsType<LoginViewModel>(_server.Presenter.Top);
        }

        [Fact]
        public async Task NewerServerVersionPromptsAndDaOpensTheStore()
        {
            _server.Answers.Add("Да");
            await Launch();
            await Launched<QuickTourViewModel>();

            Assert.Contains(UpdatePrompt + "\nОбновить приложение ? ", _server.Screen.ToString());
            // The store page is waited for separately, since it can appear after the quick tour is
            // already on top.
            await ServerFixture.Until(() => _server.Screen.ToString().Contains("[app store] the app's page"));
        }

        [Fact]
        public async Task NewAppBannerShowsForTheAgentsTheServerNames()
        {
            // This agent's phone is one the server names for the new-app banner.
            await _server.SignIn("79117654321");
            await Launch();
            await Launched<QuickTourViewModel>();

            // The splash opens the banner and goes on, so it stands under the next screen.
            var banner = _server.Presenter.Screens.OfType<NewAppViewModel>().Single();
            Assert.Equal("Новое приложение для агентов", banner.NewAppTitle);
            Assert.Equal("Все объекты и сделки в одном приложении", banner.NewAppDescription);
            Assert.True(banner.ShowCloseButton);
        }

        [Fact]
        public async Task SideMenuItemsOpenTheirPages()
        {
            await _server.SignIn();
            var menu = await _server.Open<SideMenuViewModel>();
            var pages = new (IMvxAsyncCommand Command, Type Page)[]
            {
                (menu.ContactsCmd, typeof(ContactsViewModel)), (menu.SpecialOffersCmd, typeof(SpecialOffersViewModel)),
                (menu.SearchApartmentCmd, typeof(SearchApartmentViewModel)), (menu.LCNearCmd, typeof(LCNearViewModel)),
                (menu.DevelopersCmd, typeof(DevelopersViewModel)), (menu.InteractionCmd, typeof(InteractionListViewModel)),
                (menu.VideoLessonsCmd, typeof(VideoLessonsViewModel)), (menu.TrainStoryCmd, typeof(OnBoardingViewModel)),
                (menu.IdeaCmd, typeof(IdeaViewModel)), (menu.AboutCmd, typeof(AboutViewModel)),
            };
            foreach (var (command, page) in pages)
            {
                await command.ExecuteAsync();
                Assert.IsType(page, _server.Presenter.Top);
                await _server.Navigation.Close(_server.Presenter.Top);
                // Each page closes back to the menu, so every command is checked from the same
                // starting screen.
                Assert.Same(menu, _server.Presenter.Top);
            }

            // These run synchronously, and the links show up in Screen as open-url lines.
            menu.TelegramCmd.Execute();
            menu.VkCmd.Execute();
            Assert.Contains("[open url] http://telegram.me/example_dealers", _server.Screen.ToString());
            Assert.Contains("[open url] https://vk.com/example_page", _server.Screen.ToString());

            // The task is not awaited, because the command finishes only once the city picker
            // closes, as the second pick below shows.
            _ = menu.SelectCityCommand.ExecuteAsync();
            var cities = await _server.Shown<SelectCityViewModel>();
            // Reloading the list replaces it rather than adding the cities again.
            await cities.ReloadDataCommand.ExecuteAsync();
            Assert.Equal(new[] { "Санкт-Петербург", "Калининград" }, cities.ItemsCollection.Select(city => city.Text));
            await cities.SelectCommand.ExecuteAsync(cities.ItemsCollection.Single(city => city.Text == "Калининград"));
            // The menu's city name updates after the selection, so the test polls for it.
            await ServerFixture.Until(() => menu.SelectedCityName == "Калининград");

            // The city picker left without a choice keeps the city.
            var choosing = menu.SelectCityCommand.ExecuteAsync();
            await _server.Navigation.Close(await _server.Shown<SelectCityViewModel>());
            // Only after the picker is closed does the pending command finish.
            await choosing;
            Assert.Equal("Калининград", menu.SelectedCityName);
        }

        [Fact]
        public async Task OfflineLaunchAfterAnUpdateStillOpensTheMainPage()
        {
            await _server.SignIn();
            Preferences.Set("IsFirstLaunchKey", false);
            Connectivity.NetworkAccess = NetworkAccess.None;
            await Launch();

            await _server.Shown<MainViewModel>();
            Assert.Contains("[alert] Нет подключения к интернету", _server.Screen.ToString());
            // Launched is not used here because it waits for the update prompt, so the splash is
            // closed by hand.
            foreach (var splash in _server.Presenter.Screens.OfType<SplashViewModel>())
                _server.Presenter.Close(splash);
        }

        [Fact]
        public async Task LowRatingOpensTheCommentPageAndIsNotAskedForAgain()
        {
            await _server.SignIn();
            Preferences.Set("LaunchCountKey", 15);
            // These stored counters set up the conditions under which opening About offers the
            // rating sheet.
            Preferences.Set("InstallationDateKey", DateTime.Today.AddDays(-30));
            await _server.Open<AboutViewModel>();
            Assert.Contains("[sheet] rate the app", _server.Screen.ToString());

            // A rating of 2 is published as if the user had chosen it, and this leads to the
            // comment page.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new AppRatedMessage(this, 2));
            await _server.Navigation.Close(await _server.Shown<LeaveCommentViewModel>());
            // This closes the About screen, so the next Open shows it again from the start.
            await _server.Navigation.Close(_server.Presenter.Top);
            await _server.Open<AboutViewModel>();

            // Skip(1) leaves one piece for each time the sheet appeared, so Single shows it
            // appeared once across both openings.
            Assert.Single(_server.Screen.ToString().Split("[sheet] rate the app").Skip(1));
        }

        [Fact]
        public async Task LogoutEndsTheSessionAndReturnsToLogin()
        {
            await _server.SignIn();
            var cabinet = await _server.Open<CabinetMainViewModel>();

            await ((IMvxAsyncCommand)cabinet.ExitCmd).ExecuteAsync();

            Assert.IsType<LoginViewModel>(_server.Presenter.Top);
            // Logging out empties the stored token as well as returning to login.
            Assert.Empty(AppSettings.Token);
        }
    }
}
