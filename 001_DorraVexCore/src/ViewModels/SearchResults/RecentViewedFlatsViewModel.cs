/*
 * Shows the user's recently viewed flats as a feed of ComplexItemViewModel items and lets the user
 * clear that history. Initialize runs the base setup and then the inherited load command, which
 * reaches LoadNextPageAsync. That method fetches the whole recent list from ISearchObjectsManager
 * in one call and wraps it as a page. ClearCommand asks for confirmation, asks the manager to
 * clear, and empties the local collection only when the manager reports success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class RecentViewedFlatsViewModel : FeedViewModel<ComplexItemViewModel>
    {
        private readonly ISearchObjectsManager searchObjectsManager;

        private IMvxCommand _clearCommand;

        public RecentViewedFlatsViewModel(ISearchObjectsManager searchObjectsManager)
        {
            this.searchObjectsManager = searchObjectsManager;
        }

        public override string Title => AppStrings.RecentViewed;

        /// <summary>
        /// Built on first access and cached, so every binding gets the same command instance.
        /// </summary>
        public IMvxCommand ClearCommand
            => _clearCommand ?? (_clearCommand = new MvxAsyncCommand(OnClearExecute));

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadDataCommand.ExecuteAsync(null);
        }

        protected override async Task<PageContainer<ComplexItemViewModel>> LoadNextPageAsync(int itemsToSkip)
        {
            // When offline, the user is alerted and an empty page carrying the current TotalCount
            // is returned instead of calling the manager.
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return new PageContainer<ComplexItemViewModel>(Array.Empty<ComplexItemViewModel>(), TotalCount);
            }

            var flats = await searchObjectsManager.GetRecentViewedFlatsAsync();
            var complexes = flats.Select(entity => new ComplexItemViewModel(entity)).ToList();
            return complexes.ToPageContainer();
        }

        private async Task OnClearExecute()
        {
            var confirm = await Dialog
                .ConfirmAsync(
                    AppResources.ClearFlatsView,
                    okText: "Да",
                    cancelText: "Отмена");

            // Cancelling the dialog leaves both the stored history and the shown items untouched.
            if (!confirm)
                return;

            var result = await searchObjectsManager.ClearFlatsView();

            // If the manager reports failure, the shown items stay as they were.
            if (!result)
                return;

            Loading = true;
            ItemsCollection.Clear();
            // IsEmpty and IsNotEmpty are raised explicitly so bindings on them update after the
            // collection is emptied.
            RaisePropertyChanged(nameof(IsEmpty));
            RaisePropertyChanged(nameof(IsNotEmpty));
            Loading = false;
        }
    }
}
