/*
 * Drives a paged, refreshable list of item view models. Every fetch, whether the first load, the
 * next page or a refresh, goes through FetchDataAsync, which cancels the previous fetch's token so
 * that a stale result is dropped instead of added. Next-page loads append a page fetched with a
 * skip count equal to the current item count; refresh fetches from zero and replaces the list.
 * Each added page sets TotalCount, which together with ItemsCount decides HasNextPage and so
 * whether more pages may load. Subclasses supply data by overriding LoadNextPageAsync or, for an
 * unpaged feed, LoadSinglePageFeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;

namespace DorraVex.Core.ViewModels.Abstractions
{
    public abstract class FeedViewModel<TFeedItemViewModel> : BasePageModel, IFeedViewModel
        where TFeedItemViewModel: FeedItemViewModel
    {
        protected FeedViewModel()
        {
            ItemsCollection = new MvxObservableCollection<TFeedItemViewModel>();
            // The refresh and next-page commands are built with CanRefresh and CanLoadNextPage
            // alongside their actions, so overriding those methods affects these commands.
            RefreshCommand = new SafeAsyncCommand(DoRefreshAsync, CanRefresh);
            LoadNextPageCommand = new SafeAsyncCommand(LoadNextPage,CanLoadNextPage);
            SelectCommand = new MvxAsyncCommand<TFeedItemViewModel>(OnItemSelectedAsync);
            ReloadDataCommand = new SafeAsyncCommand(RefreshAsync);
        }
        #region Public Properties
        public virtual string NoDataTitle { get; }
        public virtual string NoSearchedResults { get; }
        public virtual bool IsReverseFeed => false;
        /// <summary>
        /// Becomes true once any page has been added, even an empty one; NoData depends on it, so
        /// the empty state only shows after a load finishes.
        /// </summary>
        protected bool IsFeedInited { get; private set; }
        public MvxObservableCollection<TFeedItemViewModel> ItemsCollection { get; set; }
        public bool IsEmpty => ItemsCollection.IsNullOrEmpty();
        public bool NoData => IsEmpty && IsFeedInited;
        public bool IsNotEmpty => !IsEmpty;
        /// <summary>
        /// Example: TotalCount 45 with 20 items gives true; TotalCount 15 with 5 items gives false,
        /// because the total does not exceed 20.
        /// </summary>
        public bool HasNextPage => ItemsCount < TotalCount && TotalCount > 20;
        public int ItemsCount => ItemsCollection.Count;
        public int TotalCount { get; private set; }

        private bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            private set
            {
                isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public ISafeAsyncCommand RefreshCommand { get; }
        public ISafeAsyncCommand LoadNextPageCommand { get; }
        public IMvxAsyncCommand<TFeedItemViewModel> SelectCommand { get; }
        public ISafeAsyncCommand ReloadDataCommand { get; }

        public ISafeAsyncCommand CollectionChangedCommand { get; }
        #endregion
        #region Private Fields
        private CancellationTokenSource fetchCancellationTokenSource;
        private bool isNextPageLoading;
        private bool isRefreshing;
        #endregion
        #region Public Properties
        public bool IsNextPageLoading
        {
            get => isNextPageLoading;
            private set
            {
                isNextPageLoading = value;
                RaisePropertyChanged(nameof(IsNextPageLoading));
            }
        }
        #endregion
     

        public override async Task LoadDataAsync()
        {
            await LoadFeedOnInitAsync();
        }

        protected void ExecuteRefreshCommand()
        {
            RefreshCommand.Execute(null);
        }

        protected void ExecuteReloadDataCommand()
        {
            ReloadDataCommand.Execute(null);
        }

        /// <summary>
        /// Raises the derived flags for subclasses that change ItemsCollection themselves. AddItems
        /// raises its own set, while RemoveItem, AddItem and InsertAt raise none.
        /// </summary>
        protected virtual void CollectionChanged()
        {
            RaisePropertyChanged(() => IsEmpty);
            RaisePropertyChanged(() => NoData);
            RaisePropertyChanged(() => ItemsCount);
            RaisePropertyChanged(() => TotalCount);
            RaisePropertyChanged(() => HasNextPage);
            RaisePropertyChanged(() => LoadNextPageCommand);
            CollectionChangedCommand?.Execute(null); 
        }

        #region Private Methods
        protected async Task LoadFeedOnInitAsync()
        {
            IsLoading = true;
            // The first load appends a page to the list; the reload and refresh commands replace it.
            await ReloadDataAsync();
            IsLoading = false;
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        private Task RefreshAsync()
        {
            return FetchDataAsync(RefreshUnsafeAsync);
        }

        protected virtual bool CanRefresh()
        {
            return true;
        }

        private async Task ReloadDataAsync()
        {
            await LoadNextPage();
        }

        private Task LoadNextPage()
        {
            return FetchDataAsync(LoadNextPageUnsafeAsync);
        }

        protected virtual bool CanLoadNextPage()
        {
            // A next-page request is refused while one is running or when HasNextPage is false.
            return !IsNextPageLoading && HasNextPage;
        }

        private async Task FetchDataAsync(Func<CancellationToken, Task> functionToFetchData)
        {
            // The new source is created and stored before the awaited fetch. A fetch started later
            // therefore cancels this one's token, and the cancellation checks discard its result.
            var newCancellationTokenSource = new CancellationTokenSource();
            var ct = newCancellationTokenSource.Token;
            fetchCancellationTokenSource?.Cancel();
            fetchCancellationTokenSource = newCancellationTokenSource;
            await ExceptionInterceptor.Intercept(async () => await functionToFetchData(ct));
        }

        private async Task DoRefreshAsync()
        {
            IsRefreshing = true;
            await RefreshAsync();
            IsRefreshing = false;
        }

        private async Task LoadNextPageUnsafeAsync(CancellationToken ct)
        {
            IsNextPageLoading = true;

            PageContainer<TFeedItemViewModel> pageContainer;
            try
            {
                if (ct.IsCancellationRequested)
                    return;

                // The skip count is the current item count, e.g. 40 after two pages of 20.
                pageContainer = await LoadNextPageAsync(GetSkipCountOnNextPage());

                if (pageContainer == null)
                    return;

                pageContainer.ThrowIfNull<NullReferenceException>(nameof(pageContainer));
            }
            finally
            {
                // Cleared in finally so a failed load does not leave IsNextPageLoading set and
                // block CanLoadNextPage.
                IsNextPageLoading = false;
            }

            // AddItems checks the token again and drops the page if a newer fetch began during the
            // await.
            AddItems(pageContainer, ct);
        }

        private async Task RefreshUnsafeAsync(CancellationToken ct)
        {
            var pageContainer = await LoadNextPageAsync(0);
            pageContainer.ThrowIfNull<NullReferenceException>(nameof(pageContainer));

            // Checked only after the load, so a refresh superseded mid-flight leaves the current
            // list untouched.
            if (ct.IsCancellationRequested)
                return;

            if (!IsEmpty)
                ItemsCollection.Clear();

            if (!IsFeedInited)
                IsFeedInited = true;

            // None is passed so that the cleared list always receives the fetched page.
            AddItems(pageContainer, CancellationToken.None);
        }

        private void AddItems(PageContainer<TFeedItemViewModel> pageContainer, CancellationToken ct)
        {
            if (ct.IsCancellationRequested)
                return;
            
            // TotalCount is replaced, not summed, so each page must report the feed's full total
            // for HasNextPage to stay correct.
            TotalCount = pageContainer.TotalCount;
            ItemsCollection.AddRange(pageContainer.Items);
            IsFeedInited = true;
            RaisePropertyChanged(() => NoData);
            RaisePropertyChanged(() => IsEmpty);
            RaisePropertyChanged(() => IsNotEmpty);
            RaisePropertyChanged(() => HasNextPage);
        }
        public bool  RemoveItem(TFeedItemViewModel feedItem)
        {
            // These keep TotalCount in step with manual edits so that HasNextPage stays
            // consistent.
            TotalCount--;
            return ItemsCollection.Remove(feedItem);
        }

        public void AddItem(TFeedItemViewModel feedItem)
        {
            TotalCount++;
            ItemsCollection.Add(feedItem);
        }

        public void InsertAt(TFeedItemViewModel feedItem, int index)
        {
            TotalCount++;
            ItemsCollection.Insert(index, feedItem);
        }
  
        #endregion

        protected virtual async Task<PageContainer<TFeedItemViewModel>> LoadNextPageAsync(int itemsToSkip)
        {
            // The default ignores itemsToSkip and sets TotalCount to the page's own item count.
            // After such a page is loaded into an empty list, ItemsCount equals TotalCount and
            // HasNextPage is false.
            return new PageContainer<TFeedItemViewModel>(await LoadSinglePageFeed());
        }

        protected virtual int GetSkipCountOnNextPage()
        {
            return ItemsCount == 0 ? 0 : ItemsCount;
        }



        protected virtual Task<IEnumerable<TFeedItemViewModel>> LoadSinglePageFeed()
        {
            return Task.FromResult(new TFeedItemViewModel[] { }.AsEnumerable());
        }

        protected virtual async Task OnItemSelectedAsync(TFeedItemViewModel item)
        {
            // Runs the item's synchronous select first, then awaits its asynchronous one.
            item.SelectCommand.Execute();
            await item.SelectAsyncCommand.ExecuteAsync();
        }
    }
}
