/*
 * Shows the black list of agents, loaded once when the page initializes. Initialize calls
 * LoadData, which checks the connection inside the exception interceptor and fetches the list
 * through the interaction manager. It then replaces Items on the main thread with one
 * AgentItemViewModel per agent.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Interaction
{
    /// <summary>
    /// The black list of agents the company does not work with.
    /// </summary>
    public class BlackAgentListViewModel : BasePageModel
    {
        private readonly IInteractionManager interactionManager;

        public BlackAgentListViewModel(IInteractionManager interactionManager)
        {
            this.interactionManager = interactionManager;
        }

        public override string Title => AppStrings.BlackAgentListTitle;

        private MvxObservableCollection<AgentItemViewModel> items;
        public MvxObservableCollection<AgentItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        private async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // The check runs inside the interceptor with Loading already true. Offline, the
                // return leaves only the lambda, so Items keeps its earlier value.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var agents = await interactionManager.GetBlackAgentList();

                var items = agents.Select(agent => new AgentItemViewModel(agent));
                // A new collection replaces Items rather than filling the old one, so a single
                // change notification covers the whole list.
                InvokeOnMainThread(() => Items = new MvxObservableCollection<AgentItemViewModel>(items));
            });

            Loading = false;
        }
    }
}
