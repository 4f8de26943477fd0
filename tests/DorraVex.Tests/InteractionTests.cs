/*
 * Covers contacts with their showrooms and black list, interaction topics and questions, the FAQ,
 * ideas and comments, the status filter and the about page, each driven through view models opened
 * on the shared ServerFixture. Results are read from three places: the view model's properties,
 * the fixture's Screen text where alerts show up as text beginning with [alert], and ServerLog,
 * which records what the sends delivered to the server. Presenter.Top and Presenter.Screens tell
 * which view model is shown and whether a screen has been closed. A send that fails validation
 * raises an alert and leaves its screen on top.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DorraVex.Core.ViewModels.About;
using DorraVex.Core.ViewModels.Contacts;
using DorraVex.Core.ViewModels.Idea;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Core.ViewModels.MortgageSection.FAQ;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.Rating;
using DorraVex.Core.ViewModels.Statuses;
using MvvmCross.Commands;
using Xunit;

namespace DorraVex.Tests
{
    /// <summary>
    /// Contacts, showrooms and the black list, the interaction topics, questions, the FAQ, ideas
    /// and comments, the flat statuses and the about page, through the app's view models against
    /// the server stand-in.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public class InteractionTests
    {
        private readonly ServerFixture _server;

        public InteractionTests(ServerFixture server)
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
        /// This item-command form works the same way, casting to IMvxAsyncCommand&lt;T&gt; so the
        /// selection's navigation can be awaited.
        /// </summary>
        private static Task Run<T>(IMvxCommand<T> command, T item) => ((IMvxAsyncCommand<T>)command).ExecuteAsync(item);

        [Fact]
        public async Task ContactOpensWithItsPhoto()
        {
            var contacts = await _server.Open<ContactsViewModel>();

            Assert.Equal(new[] { "Отдел продаж", "Работа с агентствами" }, contacts.Groups.Select(group => group.Title));
            // Groups keep the server's order, and Persons[1] below is the second contact of the
            // first group.
            Assert.Equal(new[] { "Кузнецов Андрей", "Смирнова Ольга" }, contacts.Groups[0].Persons.Select(person => person.Name));

            // Selecting a person opens ContactViewModel filled with that contact's details, with
            // the mobile number keeping its leading plus.
            await contacts.Groups[0].Persons[1].SelectAsyncCommand.ExecuteAsync();
            var contact = await _server.Shown<ContactViewModel>();
            Assert.Equal("Смирнова Ольга", contact.Name);
            Assert.Equal("+79000000002", contact.MobilePhone);
            Assert.Equal("o.smirnova@example.ru", contact.Email);

            // PhotoCommand opens a photo screen titled with the contact's name and holding a
            // single image.
            await Run(contact.PhotoCommand);
            var photo = await _server.Shown<ContactPhotoViewModel>();
            Assert.Equal("Смирнова Ольга", photo.Title);
            Assert.Contains("contact_2.png", Assert.Single(photo.Items).Url);
        }

        [Fact]
        public async Task UnknownContactIsReportedNotFound()
        {
            // Opening the screen with an id the server doesn't know leaves Name null and raises a
            // not-found alert instead of throwing.
            var contact = await _server.Open<ContactViewModel, IdTitleNavigationArgs>(new IdTitleNavigationArgs { Id = 99, Title = "Контакт" });

            Assert.Null(contact.Name);
            Assert.Contains("[alert] К сожалению, ничего не найдено", _server.Screen.ToString());
        }

        [Fact]
        public async Task ContactsOpenShowroomsAndTheBlackList()
        {
            // SignIn runs before contacts open, so the showroom and black-list commands run with a
            // session.
            await _server.SignIn();
            var contacts = await _server.Open<ContactsViewModel>();

            await Run(contacts.ShowroomsCommand);
            var showrooms = await _server.Shown<ShowroomsViewModel>();
            Assert.Equal("Шоурумы", showrooms.Title);
            Assert.Contains("Санкт-Петербург, Приморский пр., 52", showrooms.Text);
            // Closing showrooms returns to contacts, so the next command runs from there.
            await showrooms.CloseCommand.ExecuteAsync();

            await Run(contacts.BlackAgentListCommand);
            var blackList = await _server.Shown<BlackAgentListViewModel>();
            // The entries keep the server's order, and Organization is read from the first one.
            Assert.Equal(new[] { "Сидоров Пётр Ильич", "Орлов Игорь" }, blackList.Items.Select(agent => agent.FullName));
            Assert.Equal("ООО «Быстрые метры»", blackList.Items[0].Organization);
        }

        [Fact]
        public async Task TopicOpensItsText()
        {
            var topics = await _server.Open<InteractionListViewModel>();
            Assert.Equal(new[] { "Как зафиксировать клиента", "Как получить вознаграждение" }, topics.Items.Select(topic => topic.Title));

            // Selecting the second topic opens its text screen.
            await Run(topics.SelectionChangedCommand, topics.Items[1]);
            var topic = await _server.Shown<InteractionViewModel>();

            Assert.Equal("Как получить вознаграждение", topic.Title);
            Assert.Contains("выплата в течение 10 рабочих дней", topic.Text);
        }

        [Fact]
        public async Task QuestionIsSentThenThanked()
        {
            await _server.SignIn();
            var topics = await _server.Open<InteractionListViewModel>();
            await Run(topics.AskQuestionCommand);
            var ask = await _server.Shown<AskQuestionViewModel>();

            // Input made only of whitespace counts as empty, so the send shows an alert and the
            // ask screen stays on top.
            ask.Question = "   ";
            await Run(ask.SendCommand);
            Assert.Contains("[alert] Введите вопрос", _server.Screen.ToString());
            Assert.Same(ask, _server.Presenter.Top);

            ask.Question = "Когда сдаётся корпус 2?";
            await Run(ask.SendCommand);
            // A valid send replaces the ask screen with the thank-you screen, and the server log
            // records the question under agent 17, the id of the signed-in session.
            var thanks = await _server.Shown<ThankYouViewModel>();

            Assert.DoesNotContain(ask, _server.Presenter.Screens);
            Assert.Equal("Ваш вопрос отправлен. Мы ответим вам в ближайшее время.", thanks.Text);
            Assert.Contains("question from agent 17: Когда сдаётся корпус 2?", _server.ServerLog.ToString());
        }

        [Fact]
        public async Task FaqListsQuestionsWithAnswers()
        {
            var topics = await _server.Open<InteractionListViewModel>();

            await Run(topics.FaqCommand);
            var faq = await _server.Shown<FAQViewModel>();

            // Items are cast to FAQItemViewModel, and only the first two are checked.
            var items = faq.Items.Cast<FAQItemViewModel>().ToList();
            Assert.Equal(new[] { "Можно ли оформить ипотеку без первого взноса?", "Сколько действует одобрение банка?" }, items.Take(2).Select(item => item.Title));
            Assert.Equal("Обычно 90 дней с даты решения банка.", items[1].Answer);
        }

        [Fact]
        public async Task IdeaIsSentFromTheAboutPage()
        {
            var about = await _server.Open<AboutViewModel>();
            // The about page lists versions newest first.
            Assert.Equal(new[] { "25.2.0", "25.1.0" }, about.Items.Select(item => item.Title));

            await Run(about.ContactCommand);
            var idea = await _server.Shown<IdeaViewModel>();
            idea.Name = "Иванов Иван";
            idea.Phone = "79001234567";

            // A name and phone without a message are not enough, so the send is refused with an
            // alert.
            await Run(idea.SendCommand);
            Assert.Contains("[alert] Введите сообщение", _server.Screen.ToString());

            idea.Message = "Добавьте тёмную тему";
            await Run(idea.SendCommand);

            // After a successful send the idea screen is closed, so the about page is back on top;
            // the log shows "stars none" because no rating was given.
            Assert.Contains("[alert] Спасибо! Ваше сообщение отправлено.", _server.Screen.ToString());
            Assert.Same(about, _server.Presenter.Top);
            Assert.Contains("idea from Иванов Иван (79001234567), stars none: Добавьте тёмную тему", _server.ServerLog.ToString());
        }

        [Fact]
        public async Task CommentCarriesTheRatingsStars()
        {
            // The int argument 2 is the rating carried with the comment, which shows up in the log
            // as "stars 2".
            var comment = await _server.Open<LeaveCommentViewModel, int>(2);
            comment.Name = "Иванов Иван";
            comment.Phone = "79001234567";
            comment.Message = "Поиск долго грузится";

            await Run(comment.SendCommand);

            Assert.Equal("Ваш комментарий", comment.Title);
            Assert.Contains("[alert] Спасибо! Ваше сообщение отправлено.", _server.Screen.ToString());
            Assert.Contains("stars 2: Поиск долго грузится", _server.ServerLog.ToString());
        }

        [Fact]
        public async Task StatusesStartAllButBronOnAndOneMustStay()
        {
            // An empty SelectedStatuses list means nothing was chosen beforehand, and the view
            // model then starts with every status except the booked one selected.
            var statuses = await _server.Open<StatusViewModel, StatusNavigationArgs>(new StatusNavigationArgs
            {
                SelectedStatuses = new List<StatusItemViewModel>()
            });

            Assert.Equal(new[] { "В продаже", "Пакетная продажа", "Уступка от инвестора", "Акция", "Переуступка", "Уступка от юрлица",
                "Цена по запросу", "Бронь", "Продана", "В залоге" }, statuses.ItemsCollection.Select(item => item.Text));
            Assert.Equal(new[] { "Бронь" }, statuses.ItemsCollection.Where(item => !item.IsSelected).Select(item => item.Text));
            Assert.Equal(System.Drawing.Color.FromArgb(76, 175, 80), statuses.ItemsCollection[0].DotColor);

            // ToList takes a snapshot of the selected items first, because each SelectCommand call
            // toggles IsSelected and would change the Where result in the middle of the loop.
            foreach (var item in statuses.ItemsCollection.Where(item => item.IsSelected).ToList())
                await statuses.SelectCommand.ExecuteAsync(item);
            // Confirming with no status selected is refused: an alert is shown and the status
            // screen stays on top.
            await statuses.ButtonClickCommand.ExecuteAsync();

            Assert.Contains("[alert] Должен быть выбран хотя бы один статус", _server.Screen.ToString());
            Assert.Same(statuses, _server.Presenter.Top);
        }
    }
}
