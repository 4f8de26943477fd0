/*
 * Lists the user's transaction history, and each row can open the client it belongs to.
 * TransactionsViewModel runs the base initialization, then loads the history through the cabinet
 * manager. It replaces Items with one TransactionItemViewModel per transaction. Each item keeps
 * its client id privately, and its command navigates to ClientViewModel with that id.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet
{
    /// <summary>
    /// Derives from the page base, which gives its click command access to NavigateTo.
    /// </summary>
    public sealed class TransactionItemViewModel : Abstractions.BasePageModel
    {
        private int _clientId;

        private IMvxCommand _clientClickCommand;

        public string TransactionId { get; private set; }

        public string Name { get; private set; }

        public string Phone { get; private set; }

        public string Amount { get; private set; }

        public IMvxCommand ClientClickCommand =>
            _clientClickCommand ?? (_clientClickCommand = new MvxAsyncCommand(OnClientClickCommand));

        private async Task OnClientClickCommand()
        {
            await NavigateTo<ClientViewModel, NavigationArgs.IdNavigationArgs>(new NavigationArgs.IdNavigationArgs { Id = _clientId });
        }

        public TransactionItemViewModel(TransactionEntity entity)
        {
            TransactionId = entity.TransactionId.ToString();
            Name = entity.ClientName;
            Phone = entity.ClientPhone;
            // N2 gives group separators and two decimal places, for example 1500 becomes
            // "1,500.00" under en-US formatting, followed by the currency suffix.
            Amount = entity.Amount.ToString("N2") + " руб.";
            _clientId = entity.ClientId;
        }
    }

    public class TransactionsViewModel : CabinetBasePageModel<TransactionItemViewModel>
    {
        public override string Title => AppStrings.Transactions;

        public TransactionsViewModel(ICabinetManager cabinetManager) : base(cabinetManager)
        {
        }

        public override async Task Initialize()
        {
            // The base initialization finishes before loading starts.
            await base.Initialize();
            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;

            await Interceptors.ExceptionInterceptor.Intercept(async () =>
            {
                // When offline the user is alerted and the current Items are kept.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var transactionHistory = await _cabinetManager.GetTransactionHistoryAsync();

                // Unlike the reservations list, a null history clears the list by producing an
                // empty collection.
                var vms = transactionHistory == null ? new List<TransactionItemViewModel>() : transactionHistory.Select(x => new TransactionItemViewModel(x)).ToList();

                InvokeOnMainThread(() =>
                {
                    Items = new MvxObservableCollection<TransactionItemViewModel>(vms);
                });
            });

            Loading = false;
        }
    }
}
