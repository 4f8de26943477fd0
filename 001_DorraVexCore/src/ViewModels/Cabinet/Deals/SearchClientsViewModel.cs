/*
 * Client picker that reuses its base class's client list loading and adds multi-selection. Prepare
 * takes the list of already chosen clients and keeps it as _selectedItems. LoadData marks loaded
 * items whose Id is in that list, the select command toggles an item and keeps the list in step,
 * and reset clears both. Closing returns the selected items among those loaded, or null when none
 * are selected.
 */
namespace DorraVex.Core.ViewModels.Cabinet.Deals
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using MvvmCross.Commands;
    using MvvmCross.ViewModels;

    using DorraVex.Core.Commands;
    using DorraVex.Core.Data.Managers.Cabinet;
    using DorraVex.Core.Extensions;
    using DorraVex.Core.ViewModels.Cabinet.Clients;

    public class SearchClientsViewModel : ClientsViewModel, IMvxViewModel<IList<ClientsListItemViewModel>, List<ClientsListItemViewModel>>
    {
        /// <summary>
        /// Chosen clients, compared with loaded items by Id and not by reference.
        /// </summary>
        private IList<ClientsListItemViewModel> _selectedItems;

        public SearchClientsViewModel(ICabinetManager cabinetManager)
            : base(cabinetManager)
        {
            ResetCommand = new MvxCommand(Reset);
            SelectCommand = new MvxAsyncCommand<ClientsListItemViewModel>(OnItemSelectedAsync);
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// A new command instance is built each time this property is read.
        /// </summary>
        public ISafeAsyncCommand CloseWithSelectedDataCommand => new SafeAsyncCommand(CloseWithSelectedDataAsync);

        public ICommand ResetCommand { get; }

        public IMvxAsyncCommand<ClientsListItemViewModel> SelectCommand { get; }

        public override async Task LoadData()
        {
            await base.LoadData();

            if (Items.IsNotNullNorEmpty())
            {
                foreach (var item in Items)
                {
                    // Restores selection after each load. For example, with chosen Ids {3, 7} and
                    // loaded Ids 1–5, only item 3 is marked, and Id 7 stays in the list.
                    if (_selectedItems.Any(selected => selected.Id == item.Id))
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        private async Task CloseWithSelectedDataAsync()
        {
            // Only items currently in Items are returned, so chosen clients that were not loaded
            // are dropped on close.
            var selectedItems = Items.Where(vm => vm.IsSelected).ToList();

            // No selection closes with null rather than an empty list.
            if (selectedItems.Count() == 0)
            {
                await NavigationService.Close(this, null);
            }
            else
            {
                await NavigationService.Close(this, selectedItems);
            }
        }

        private void Reset()
        {
            if (Items.IsNotNullNorEmpty())
            {
                foreach (var item in Items)
                {
                    item.IsSelected = false;
                }
            }

            // Replacing the list, instead of clearing it, leaves the list that Prepare received
            // unchanged.
            _selectedItems = new List<ClientsListItemViewModel>();
        }

        private async Task OnItemSelectedAsync(ClientsListItemViewModel item)
        {
            // The flag is flipped first, and its new value decides whether the item is added to or
            // removed from the list.
            item.IsSelected = !item.IsSelected;

            if (item.IsSelected)
            {
                _selectedItems.Add(item);
            }
            else
            {
                // The lookup is by Id, so an entry from Prepare that is a different instance with
                // the same Id is still removed.
                var itemToDelete = _selectedItems.FirstOrDefault(key => key.Id == item.Id);

                if (itemToDelete != null)
                {
                    _selectedItems.Remove(itemToDelete);
                }
            }
        }

        /// <summary>
        /// The caller's list object is kept as is, so toggles made before any reset add to and
        /// remove from that same list.
        /// </summary>
        public void Prepare(IList<ClientsListItemViewModel> parameter)
        {
            _selectedItems = parameter;
        }
    }
}
