/*
 * Shows one mortgage request's header fields together with the bank requests filed under it.
 * MvvmCross calls Prepare with the navigation arguments before Initialize, so the token and the
 * request entity are stored first. Initialize then copies the entity's status, client and managers
 * into bindable properties and loads the bank requests by token. Each fetched request becomes a
 * MortgageBankRequestsItem in a fresh observable collection.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest
{
    public class MortgageBankRequestsViewModel : BasePageModel<BankRequestNavigationArgs>
    {
        public override string Title => AppStrings.MortgageRequestString;

        private string _token;

        private MortgageRequestEntity _requestEntity;

        private readonly IMortgageRequestManager _mortgageRequestManager;

        public MortgageBankRequestsViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;
        }

        private string _status;
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        private string _client;
        public string Client
        {
            get => _client;
            set => SetProperty(ref _client, value);
        }

        private string _mortgageManager;
        public string MortgageManager
        {
            get => _mortgageManager;
            set => SetProperty(ref _mortgageManager, value);
        }

        private string _agencyManager;
        public string AgencyManager
        {
            get => _agencyManager;
            set => SetProperty(ref _agencyManager, value);
        }

        private MvxObservableCollection<MortgageBankRequestsItem> _items;

        public MvxObservableCollection<MortgageBankRequestsItem> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public override async Task Initialize()
        {
            // Requires Prepare to have run with a non-null RequestEntity, since its fields are
            // read here without a check.
            Status = _requestEntity.Status;
            Client = _requestEntity.Client;
            MortgageManager = _requestEntity.MortgageManager;
            AgencyManager = _requestEntity.AgencyManager;
            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // Without a network the user gets an alert, and Items keeps whatever it held
                // before.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var bankRequests = await _mortgageRequestManager.GetBankRequestsAsync(_token);

                // A null or empty result leaves Items untouched, so on a first load it stays null
                // rather than becoming an empty list.
                if (!bankRequests.IsNullOrEmpty())
                {
                    var items = bankRequests.Select(x => new MortgageBankRequestsItem(x));

                    // The Select is lazy and is only enumerated when the collection is built on
                    // the main thread; replacing the whole collection raises a single property
                    // change for the bound list.
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<MortgageBankRequestsItem>(items);
                    });
                }
            });

            // Reached once the intercepted block returns, whether it loaded items, found none or
            // stopped at the connection check.
            Loading = false;
        }

        public override void Prepare(BankRequestNavigationArgs parameter)
        {
            _token = parameter.Token;
            _requestEntity = parameter.RequestEntity;
        }
    }
}
