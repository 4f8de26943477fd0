/*
 * Shows the commission reward list from the cabinet manager with a data-updated date line, and
 * filters it by server-side search text. LoadDataAsync replaces Items wholesale on the main
 * thread. Searches run on background tasks that wait SearchDelay milliseconds and then replace the
 * contents of the existing Items collection. Each search shares searchCTS with the previous one,
 * so a newer call can cancel an older pending search before it reaches the server or the list.
 * IsEmpty is derived from Items and is raised by hand after every change.
 */
using Xamarin.Essentials;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Cabinet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.Comission
{
    public class CommissionListViewModel : CabinetBasePageModel<CommissionListItemViewModel>
    {
        #region Fields

        /// <summary>
        /// Debounce window in milliseconds. It sets both the spacing between calls, checked against
        /// the stopwatch, and the wait before each search request.
        /// </summary>
        private const int SearchDelay = 512;
        private readonly Stopwatch stopwatch = new Stopwatch();
        private long lastQueryTime;
        private CancellationTokenSource searchCTS = new CancellationTokenSource();
        private string _searchText;
        private string _dateTitle;

        #endregion

        public CommissionListViewModel(ICabinetManager cabinetManager) : base(cabinetManager)
        {
        }

        public override string Title => AppStrings.CommissionReward;

        public override string Subtitle => "Список ЖК";

        #region Commands

        private IMvxCommand searchCommand;

        public IMvxCommand SearchCommand => searchCommand ?? (searchCommand = new MvxCommand(OnSearchExecute));

        #endregion

        public bool IsEmpty => Items.IsNullOrEmpty();

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }
        
        public string DateTitle
        {
            get => _dateTitle;
            set => SetProperty(ref _dateTitle, value);
        }


        public override Task Initialize()
        {
            return LoadDataAsync();
        }

        #region Private methods

        public override async Task LoadDataAsync()
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var results = await _cabinetManager.GetCommissionList();
                // DateTitle is empty when the result or its Date is null or empty; otherwise the
                // server's date text follows the fixed prefix.
                DateTitle = (results?.Date).IsNullOrEmpty() ? "" : "Данные обновлены: " + results.Date;
                if (results.IsNotNull())
                {
                    InvokeOnMainThread(() => { Items = new MvxObservableCollection<CommissionListItemViewModel>(results.Items); },
                        true);
                }
                else
                {
                    InvokeOnMainThread(() => { Items = new MvxObservableCollection<CommissionListItemViewModel>(); }, true);
                }
            });
            // IsEmpty has no backing field, so bindings learn about the new Items only through
            // this explicit notification.
            await RaisePropertyChanged(nameof(IsEmpty));
            Loading = false;
        }

        #endregion

        #region Search

        private void OnSearchExecute()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                return;
            }

            if (searchCTS.IsNotNull())
            {
                // The current stopwatch reading is compared with the one saved at the previous
                // call. When they are less than SearchDelay apart, the pending search's token is
                // cancelled and a fresh source is created for this call.
                if ((stopwatch.ElapsedMilliseconds - lastQueryTime) < SearchDelay)
                {
                    searchCTS.Cancel();
                    searchCTS.Dispose();
                    searchCTS = new CancellationTokenSource();
                }

                lastQueryTime = stopwatch.ElapsedMilliseconds;
            }

            // The token ends the delay and is checked again before Items is replaced, so a
            // cancelled search does not overwrite Items.
            var token = searchCTS.Token;
            Task.Run(async () =>
            {
                // Cancelling the token ends this delay with an exception, so a superseded search
                // that is still waiting never issues its request.
                await Task.Delay(SearchDelay, token);
                await ExceptionInterceptor.Intercept(async () =>
                {
                    var result = await _cabinetManager.GetCommissionList(SearchText);
                    // A result without items becomes an empty list, so ReplaceWith clears the list
                    // rather than receiving null.
                    var searchItems = result.Items.IsNullOrEmpty() ? new List<CommissionListItemViewModel>() : result.Items.ToList();

                    if (token.IsCancellationRequested)
                        return;
                    await MainThread.InvokeOnMainThreadAsync(() => { if (!token.IsCancellationRequested) Items.ReplaceWith(searchItems); });
                    await RaisePropertyChanged(nameof(IsEmpty));
                });
            }, searchCTS.Token);
        }

        #endregion
    }
}
