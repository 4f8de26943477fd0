/*
 * A generic picker over feed items that hands the chosen items back to its caller as the
 * navigation close result. In single-select mode a tap makes that item the only selected one and
 * closes at once. In multi-select mode a tap toggles the item in SelectedItems, matched by Text,
 * and then defers to the base feed handling. Setting Query refilters ItemsCollection from
 * OriginalSource through ShowResultsCommand. Prepare supplies the starting selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public class SelectableFeedViewModel<TSelectableItemViewModel> : FeedViewModel<TSelectableItemViewModel>,
        IMvxViewModel<List<TSelectableItemViewModel>, List<TSelectableItemViewModel>>
        where TSelectableItemViewModel : SelectableFeedItemViewModel
    {
        private string query;

        public SelectableFeedViewModel(bool isSingleItemSelectable, bool? isSearchAvailable = null)
        {
            // When the caller passes nothing, search is on for multi-select and off for
            // single-select.
            this.IsSearchAvailable = isSearchAvailable ?? !isSingleItemSelectable;
            this.CloseWithSelectedDataCommand = new SafeAsyncCommand(this.CloseWithSelectedDataAsync);
            // The commands are created before any Query assignment, because the Query setter
            // executes ShowResultsCommand.
            this.ShowResultsCommand = new MvxCommand(ShowResults);
            this.IsSingleItemSelectable = isSingleItemSelectable;
            this.SelectedItems = new List<TSelectableItemViewModel>();
        }

        public virtual TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// ShowResults reads this list for every filter, so it must be filled before Query is set.
        /// </summary>
        protected List<TSelectableItemViewModel> OriginalSource { get; set; }

        protected List<TSelectableItemViewModel> SelectedItems { get; set; }

        public virtual string QueryPlaceHolder => AppStrings.SearchByNamePlaceholderString;

        public virtual string ShowResultsButtonTitle => AppStrings.ShowString;

        public virtual ISafeAsyncCommand CloseWithSelectedDataCommand { get; }

        public virtual IMvxCommand ShowResultsCommand { get; }

        public bool IsSingleItemSelectable { get; protected set; }

        public bool IsSearchAvailable { get; }

        public string Query
        {
            get => query;
            set
            {
                // Every assignment re-runs the filter, including one that repeats the current
                // value.
                query = value;
                ShowResultsCommand.Execute();
            }
        }

        public virtual void Prepare(List<TSelectableItemViewModel> parameter)
        {
            // The caller's list instance is kept, so later toggles in multi-select mode add to and
            // remove from that same list.
            SelectedItems = parameter;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            await LoadDataCommand.ExecuteAsync();
        }

        protected override async Task OnItemSelectedAsync(TSelectableItemViewModel item)
        {
            if (IsSingleItemSelectable)
            {
                // Tapping an item that is already selected skips the deselect loop but still
                // closes with the current selection.
                if (!item.IsSelected)
                {
                    item.IsSelected = true;

                    foreach (var itemViewModel in ItemsCollection)
                    {
                        if (itemViewModel != item)
                        {
                            itemViewModel.IsSelected = false;
                        }
                    }
                }

                await CloseWithSelectedDataCommand.ExecuteAsync();
            }
            else
            {
                // Matching is by Text, not by instance. If SelectedItems holds exactly one "A",
                // tapping any "A" removes it. With zero matches, or two or more, the tapped item
                // is appended.
                if (SelectedItems.Where(vm => vm.Text == item.Text).Count() == 1)
                {
                    SelectedItems.Remove(SelectedItems.Find(vm => vm.Text == item.Text));
                }
                else
                {
                    SelectedItems.Add(item);

                }

                await base.OnItemSelectedAsync(item);
            }
        }

        /// <summary>
        /// Builds the result from the IsSelected flags of the items (in multi mode with a query,
        /// all items, including those hidden by the query), not from SelectedItems.
        /// </summary>
        protected virtual async Task CloseWithSelectedDataAsync()
        {
            IEnumerable<TSelectableItemViewModel> source = ItemsCollection;
            if (!IsSingleItemSelectable && !string.IsNullOrEmpty(Query) && OriginalSource != null)
            {
                source = OriginalSource;
            }

            var data = source.Where(vm => vm.IsSelected).ToList();
            await NavigationService.Close(this, data);
        }

        protected virtual void ShowResults()
        {
            if (string.IsNullOrEmpty(Query))
            {
                ItemsCollection.ReplaceWith(OriginalSource);
                return;
            }

            // The match is a case-insensitive substring test. For example, query "AB" matches an
            // item with text "Cabin".
            var viewModels = OriginalSource.Where(item => item.Text.ToLower().Contains(Query.ToLower()));
            ItemsCollection.ReplaceWith(viewModels);
        }

        public async override Task CloseAsync()
        {
            // This returns SelectedItems, not the IsSelected flags. In single-select mode that is
            // whatever Prepare supplied, because that mode never changes the list.
            await NavigationService.Close(this, SelectedItems);
        }
    }
}
