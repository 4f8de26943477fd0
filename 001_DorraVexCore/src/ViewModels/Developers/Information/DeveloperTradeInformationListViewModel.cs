/*
 * Loads one developer's trade terms into a list on demand and opens the text page of a tapped
 * term. LoadContentIfNeeded asks the developers manager for the terms of the developer id given to
 * the constructor, wraps each term in an item view model and sets Items on the main thread. A tap
 * passes the term's Id and Title, with the developer id, to
 * DeveloperTradeInformationTextViewModel.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.NavigationArgs.Developers;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    /// <summary>
    /// The developer's trade terms; a tap opens the text of one of them.
    /// </summary>
    public class DeveloperTradeInformationListViewModel : DeveloperInformationListViewModel
    {
        public override PageType Type => PageType.DealsMaking;

        public override string Title => AppStrings.DealTermsString.ToUpper();

        public DeveloperTradeInformationListViewModel(IDevelopersManager developersManager, int id, string title)
            : base(developersManager, id, title)
        {
        }

        protected override async Task OnSelectionChangedExecute(DeveloperInformationItemViewModel item)
        {
            // The developer id goes with the term's Id because the text page asks the manager for
            // a term by both ids.
            await NavigateTo<DeveloperTradeInformationTextViewModel, InformationNavigationArgs>(new InformationNavigationArgs
            {
                Id = item.Id,
                Title = item.Title,
                DeveloperId = id
            });
        }

        /// <summary>
        /// Loads the terms once; a failed or offline load leaves Items null, so the next selection
        /// of the tab tries again.
        /// </summary>
        public override async Task LoadContentIfNeeded()
        {
            if (Items != null)
                return;

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            // Loading is raised only after both checks, so the early returns never leave it set.
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var trades = await developersManager.GetTradeInformationListAsync(id);

                // The projection is lazy and runs only when the collection constructor enumerates
                // it.
                var items = trades.Select(trade => new DeveloperInformationItemViewModel(trade));
                // Items is set even when the list is empty, so an empty result still counts as
                // loaded and later calls stop at the first check.
                InvokeOnMainThread(() => Items = new MvxObservableCollection<DeveloperInformationItemViewModel>(items));
            });

            Loading = false;
        }
    }
}
