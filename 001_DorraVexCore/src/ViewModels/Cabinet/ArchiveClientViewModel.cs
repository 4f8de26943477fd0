/*
 * Shows the user's archived clients split over two tabs, one for clients with a transaction and
 * one for clients without. Selecting a tab from Initialize, the command or the binding goes
 * through the SelectedItem setter, which marks the tab and starts LoadData on a background task.
 * The first load fetches the whole archive into Items. Later tab switches reuse Items and only
 * filter it, so no further request is made while Items is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public sealed class ArchiveClientViewModel : CabinetBasePageModel<ClientItemViewModel> 
    {
        private List<IArhciveClientPageViewModel> _pageItems;

        public List<IArhciveClientPageViewModel> PageItems
        {
            get => _pageItems;
            set => SetProperty(ref _pageItems, value);
        }

        private IArhciveClientPageViewModel selectedItem;

        private IMvxCommand<IArhciveClientPageViewModel> _selectionChangedCommand;

        public override string Title => AppStrings.ArchiveClient;

        /// <summary>
        /// Tapping a tab selects it; the page loads through the SelectedItem setter.
        /// </summary>
        public IMvxCommand<IArhciveClientPageViewModel> SelectionChangedCommand => _selectionChangedCommand ??
            (_selectionChangedCommand = new MvxCommand<IArhciveClientPageViewModel>(OnSelectionChangedExecute));

        public ArchiveClientViewModel(ICabinetManager cabinetManager) : base(cabinetManager)
        {
            PageItems = new List<IArhciveClientPageViewModel>()
            {
                new ArchiveClientTransactionTrue(),
                new ArchiveClientTransactionFalse(),
            };
        }

        public IArhciveClientPageViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                // SetProperty returns false when the same tab is chosen again, so re-selecting the
                // current tab neither changes the flags nor reloads.
                if (SetProperty(ref selectedItem, value))
                {
                    foreach (var pageItem in PageItems)
                    {
                        pageItem.Selected = pageItem == value;
                    }

                    // The load runs on a thread-pool task, and the setter returns at once without
                    // awaiting it.
                    Task.Run(LoadData);
                }
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Selecting the first tab here triggers the initial fetch through the setter.
            SelectedItem = PageItems[0];
        }

        private void OnSelectionChangedExecute(IArhciveClientPageViewModel item)
        {
            SelectedItem = item;
        }

        public async Task LoadData()
        {
            if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                return;
            }

            if (SelectedItem == null) return;
            // The TrasnactionTrue page gets items whose Transaction is true, and the other page
            // gets items whose Transaction is false. For example, three archived clients with
            // Transaction true, false, true give the first tab two items and the second tab one.
            if (Items != null)
            {
                SelectedItem.LoadContentIfNeeded(Items
                    .Where(x => x.Transaction == (SelectedItem.Type == ArhciveClientPageType.TrasnactionTrue))
                    .ToList());
                return;
            }

            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                var entities = await _cabinetManager.GetArchiveClientAsync();

                var viewModels = entities == null
                    ? new List<ClientItemViewModel>()
                    : entities.Select(x => new ClientItemViewModel(x)).ToList();

                Items = new MvvmCross.ViewModels.MvxObservableCollection<ClientItemViewModel>(viewModels);
            });

            // Checked again so the tab is filled only when the fetch above actually assigned
            // Items.
            if (Items != null)
            {
                SelectedItem.LoadContentIfNeeded(Items
                    .Where(x => x.Transaction == (SelectedItem.Type == ArhciveClientPageType.TrasnactionTrue))
                    .ToList());
            }

            Loading = false;
        }
    }
}
