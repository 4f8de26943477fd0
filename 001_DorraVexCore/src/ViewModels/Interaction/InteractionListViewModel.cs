/*
 * Lists interaction topics loaded from the server and leads the agent to a topic's text, to the
 * question page or to the FAQ. Initialize runs LoadData once: it checks the connection, fetches
 * the topics through the interaction manager and sets Items on the main thread. A tap sends the
 * item's Id and Title to InteractionViewModel, which takes the title and loads the text by that
 * Id. The other two commands open their pages without arguments.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.MortgageSection.FAQ;
using DorraVex.Core.ViewModels.NavigationArgs;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// Topics of working with the company; a tap opens a topic's text. From here the agent also
    /// asks a question or reads the FAQ.
    /// </summary>
    public class InteractionListViewModel : BasePageModel
    {
        private readonly IInteractionManager interactionManager;

        public InteractionListViewModel(IInteractionManager interactionManager)
        {
            this.interactionManager = interactionManager;
        }

        #region Properties
        public override string Title => AppStrings.InteractionTitle;

        private MvxObservableCollection<InteractionItemViewModel> items;
        public MvxObservableCollection<InteractionItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        private IMvxCommand<InteractionItemViewModel> selectionChangedCommand;
        /// <summary>
        /// Each command is created on first access and then reused, so every read of the property
        /// returns the same instance.
        /// </summary>
        public IMvxCommand<InteractionItemViewModel> SelectionChangedCommand => selectionChangedCommand ??=
            new MvxAsyncCommand<InteractionItemViewModel>(OnSelectionChangedExecute);

        private IMvxCommand askQuestionCommand;
        public IMvxCommand AskQuestionCommand => askQuestionCommand ??=
            new MvxAsyncCommand(NavigateTo<AskQuestionViewModel>);

        private IMvxCommand faqCommand;
        public IMvxCommand FaqCommand => faqCommand ??=
            new MvxAsyncCommand(NavigateTo<FAQViewModel>);
        #endregion

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        private async Task OnSelectionChangedExecute(InteractionItemViewModel item)
        {
            await NavigateTo<InteractionViewModel, IdTitleNavigationArgs>(new IdTitleNavigationArgs
            {
                Id = item.Id,
                Title = item.Title
            });
        }

        private async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // Offline, the alert shows and only the lambda returns, leaving Items as it was.
                // Before the first successful load Items is null, since nothing else sets it.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var topics = await interactionManager.GetInteractionListAsync();

                var items = topics.Select(topic => new InteractionItemViewModel(topic));
                // One item is made per topic, taking the topic's Name as its title and its Id for
                // the tap.
                InvokeOnMainThread(() => Items = new MvxObservableCollection<InteractionItemViewModel>(items));
            });

            Loading = false;
        }
    }
}
