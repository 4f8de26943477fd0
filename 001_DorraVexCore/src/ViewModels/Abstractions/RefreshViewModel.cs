/*
 * Adds reload and load-more commands, plus optional timed reloading, to a page. Each command runs
 * its abstract content method only when no other load of its kind and no page load is in progress.
 * While it runs, it holds a flag that bindings can observe. Turning AutoReload on starts a timer
 * that executes the reload command every REFRESH_INTERVAL seconds; turning it off disposes that
 * timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;

namespace DorraVex.Core.ViewModels.Abstractions
{
    //An abstract class for reloading with more functionality
    public abstract class RefreshViewModel : BasePageModel
    {
        private const float REFRESH_INTERVAL = 60; // seconds

        private Timer _refreshTimer;

        private Timer RefreshTimer
        {
            get => _refreshTimer;
            set
            {
                // Disposing the previous timer before replacing it stops its schedule, and
                // assigning null stops auto-reload altogether.
                _refreshTimer?.Dispose();
                _refreshTimer = value;
            }
        }

        private IMvxAsyncCommand reloadCommand;
        private IMvxAsyncCommand moreCommand;
        private bool loadingMore = false, reloading;

        private bool autoReload;
        private bool canLoadMore = true;

        //Reload all data
        protected abstract Task ReloadContent();

        public IMvxAsyncCommand ReloadCommand =>
            reloadCommand ?? (reloadCommand = new MvxAsyncCommand(OnReloadExecute));

        //Load More data
        protected abstract Task LoadMoreContent();

        /// <summary>
        /// Enabled by CanLoadMore, which OnMoreExecute checks again at run time.
        /// </summary>
        public IMvxAsyncCommand MoreCommand => moreCommand ?? (moreCommand = new MvxAsyncCommand(OnMoreExecute,
                                                   () => CanLoadMore));

        public bool LoadingMore
        {
            get => loadingMore;
            set
            {
                loadingMore = value;
                InvokeOnMainThread(() => RaisePropertyChanged(() => LoadingMore), true);
            }
        }

        public bool CanLoadMore
        {
            get => canLoadMore;
            set
            {
                canLoadMore = value;
                InvokeOnMainThread(() => RaisePropertyChanged(() => CanLoadMore), true);
            }
        }

        public bool Reloading
        {
            get => reloading;
            set
            {
                reloading = value;
                RaisePropertyChanged(() => Reloading);
            }
        }

        public bool AutoReload
        {
            get => autoReload;
            set
            {
                autoReload = value;
                if (value)
                    RefreshTimer = NewTimer();
                else
                    RefreshTimer = null;
            }
        }


        private Timer NewTimer()
        {
            // The first tick comes one interval after creation, then one every interval; callbacks
            // run on a thread-pool thread.
            return new Timer(HandleTimerCallback, null, TimeSpan.FromSeconds(REFRESH_INTERVAL),
                TimeSpan.FromSeconds(REFRESH_INTERVAL));
        }

        private async Task OnReloadExecute()
        {
            // A reload requested while one is running, such as a timer tick during a slow reload,
            // is dropped rather than queued.
            if (Loading || Reloading)
                return;

            Reloading = true;
            try
            {
                await ReloadContent();
            }
            finally
            {
                // Cleared in finally so an exception in ReloadContent does not block later
                // reloads.
                Reloading = false;
            }
        }

        private async Task OnMoreExecute()
        {
            // Setting CanLoadMore to false stops further load-more calls, and LoadingMore prevents
            // overlapping ones.
            if (Loading || LoadingMore || !CanLoadMore)
                return;

            LoadingMore = true;

            // LoadingMore is cleared even if LoadMoreContent throws, so later load-more calls
            // still run.
            try
            {
                await LoadMoreContent();
            }
            finally
            {
                LoadingMore = false;
            }
        }

        private void HandleTimerCallback(object state)
        {
            ReloadCommand?.Execute();
        }
    }
}
