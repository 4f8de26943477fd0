/*
 * Lists the user's mortgage requests and routes each tap by the request's status. LoadData fetches
 * the requests and replaces Items on the main thread, and it runs again whenever a child screen
 * reports that a request was sent. Creating a request opens NewMortgageRequestViewModel and awaits
 * its bool result. Tapping a request still being filled opens FillMortgageRequestViewModel the
 * same way, while any other status opens MortgageBankRequestsViewModel with the token and the full
 * entity. MortgageRequestsItem exposes an entity's fields for binding.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest
{
    public class MortgageRequestsViewModel : BasePageModel
    {
        public override string Title => AppStrings.MortgageRequestsString;

        private readonly IMortgageRequestManager _mortgageRequestManager;

        private MvxObservableCollection<MortgageRequestsItem> _items;
        private IMvxAsyncCommand _createRequestCommand;
        private IMvxCommand<MortgageRequestsItem> _itemClickCommand;

        public MvxObservableCollection<MortgageRequestsItem> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public MortgageRequestsViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;
        }

        public override async Task Initialize()
        {
            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var mortgageRequests = await _mortgageRequestManager.GetRequestsAsync();

                // A null or empty list keeps the previous Items, so this path never replaces a
                // shown list with an empty one.
                if (!mortgageRequests.IsNullOrEmpty())
                {
                    var items = mortgageRequests.Select(x => new MortgageRequestsItem(x));

                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<MortgageRequestsItem>(items);
                    });
                }
            });

            Loading = false;
        }

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public IMvxAsyncCommand CreateRequestCommand => _createRequestCommand
            ?? (_createRequestCommand = new MvxAsyncCommand(OnCreateRequest));

        private async Task OnCreateRequest()
        {
            // Only a true result triggers a reload; a false result leaves the list as it is.
            var isRequestSent = await NavigationService.Navigate<NewMortgageRequestViewModel, bool>();

            if (isRequestSent)
            {
                await LoadData();
            }
        }

        public IMvxCommand<MortgageRequestsItem> ItemClickCommand => _itemClickCommand
            ?? (_itemClickCommand = new MvxAsyncCommand<MortgageRequestsItem>(OnItemClick));

        private async Task OnItemClick(MortgageRequestsItem item)
        {
            var navigationArgs = new NavigationArgs.Mortgage.MortgageRequestNavigationArgs()
            {
                Token = item.Token
            };

            // Requests in the Filling status go back to the filling form and reload the list if it
            // reports a sent request; every other status goes to the bank requests screen.
            if (item.MortgageStatus == MortgageStatus.Filling)
            {
                var isRequestSent = await NavigationService.Navigate<Filling.FillMortgageRequestViewModel, NavigationArgs.Mortgage.MortgageRequestNavigationArgs, bool>(navigationArgs);

                if (isRequestSent)
                {
                    await LoadData();
                }
            }
            else
            {
                // The entity itself is passed along because MortgageBankRequestsViewModel reads
                // its header fields from it in Initialize without fetching them again.
                await this.NavigateTo<MortgageBankRequestsViewModel, NavigationArgs.Mortgage.BankRequestNavigationArgs>(new NavigationArgs.Mortgage.BankRequestNavigationArgs()
                {
                    Token = navigationArgs.Token,
                    RequestEntity = item.Entity
                });
            }
        }
    }

    /// <summary>
    /// Binding wrapper for one mortgage request, so the list binds to these rather than to raw
    /// entities.
    /// </summary>
    public class MortgageRequestsItem
    {
        /// <summary>
        /// Must be non-null, since every property below reads through it.
        /// </summary>
        public MortgageRequestEntity Entity { get; }

        public string Client => Entity.Client;

        public string Status => Entity.Status;

        public MortgageStatus MortgageStatus => Entity.MortgageStatus;

        public string Token => Entity.Token;

        public MortgageRequestsItem(MortgageRequestEntity entity)
        {
            Entity = entity;
        }
    }
}
