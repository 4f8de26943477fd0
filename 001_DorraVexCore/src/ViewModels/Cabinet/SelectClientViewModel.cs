/*
 * Shows the user's clients and returns the one tapped to the page that opened this one. Initialize
 * loads the clients through the cabinet manager into Items. Selecting an item closes the page with
 * that item's client as the result. ViewDestroy cancels a still-pending close completion source,
 * so an awaiting caller is not left waiting.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class SelectClientViewModel: Abstractions.BasePageModel, IMvxViewModelResult<ClientEntity>
    {
        protected readonly ICabinetManager _cabinetManager;
        private MvvmCross.ViewModels.MvxObservableCollection<ClientItemViewModel> items;
        private IMvxCommand<ClientItemViewModel> _selectItenCommand;

        public override string Title => AppStrings.Clients;

        /// <summary>
        /// Completion source for the close result. ViewDestroy cancels it only while its task is
        /// still pending.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public MvvmCross.ViewModels.MvxObservableCollection<ClientItemViewModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }


        public SelectClientViewModel( ICabinetManager cabinetManager)
        {
            _cabinetManager = cabinetManager;
        }

        public override async Task Initialize()
        {
            Loading = true;

            await Interceptors.ExceptionInterceptor.Intercept(async () =>
            {
                // When offline the user is alerted and Items is left as it was, which is null if
                // nothing has been loaded yet.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var clients = await _cabinetManager.GetClientsAsync();

                // A null result still yields an empty collection, so bindings see an empty list
                // rather than null.
                if (clients == null)
                {
                    Items = new MvvmCross.ViewModels.MvxObservableCollection<ClientItemViewModel>();
                    return;
                }

                var vms = clients.Select(x => new ClientItemViewModel(x)).ToList();
                Items = new MvvmCross.ViewModels.MvxObservableCollection<ClientItemViewModel>(vms);
            });

            Loading = false;
        }

        public IMvxCommand<ClientItemViewModel> SelectItemCommand => _selectItenCommand ??
       (_selectItenCommand = new MvxCommand<ClientItemViewModel>(OnSelectItem));

        private void OnSelectItem(ClientItemViewModel clientItemView)
        {
            // Close is not awaited, so the handler returns as soon as navigation starts.
            NavigationService.Close(this, clientItemView.Client);
        }


        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancels only a task that has not finished, so a result that was already set is kept.
            if (CloseCompletionSource != null &&
                !CloseCompletionSource.Task.IsCompleted &&
                !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
