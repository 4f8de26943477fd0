/*
 * Edits or creates one co-borrower of a mortgage request and returns a result to the page that
 * opened it. Prepare takes the request Token and an optional Id. Initialize, which MvvmCross calls
 * after Prepare, loads the existing co-borrower into the bound fields only when Id is set, so a
 * null Id opens an empty form. SendCommand packs the five fields and the Id into a
 * CoBorrowerEntity and submits it, and on success the page closes with true as its result. Closing
 * the view any other way cancels the pending result.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using Connectivity = Xamarin.Essentials.Connectivity;
using DorraVex.Core.Resources;
using DorraVex.Core.Extensions;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Interceptors;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
    public class FillCoBorrowerViewModel: BasePageModel<CoBorrowerNavigationArgs>, IMvxViewModel<CoBorrowerNavigationArgs, bool>
    {
        private readonly IMortgageRequestManager _mortgageRequestManager;

        private string _token;
        /// <summary>
        /// A null value means a new co-borrower. It is copied unchanged into the submitted entity.
        /// </summary>
        private int? _id;
        private string _fullName;
        private string _registerAddress;
        private string _actualAddress;
        private string _inn;
        private string _snils;
        private IMvxCommand _sendCommand;

        public override string Title => AppStrings.AddCoborrower;

        public string FullName { get => _fullName; set => SetProperty(ref _fullName, value); }

        public string RegisterAddress { get => _registerAddress; set => SetProperty(ref _registerAddress, value); }

        public string ActualAddress { get => _actualAddress; set => SetProperty(ref _actualAddress, value); }

        public string INN { get => _inn; set => SetProperty(ref _inn, value); }

        public string Snils { get => _snils; set => SetProperty(ref _snils, value); }

        public FillCoBorrowerViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            _mortgageRequestManager = mortgageRequestManager;
        }

        public override async Task Initialize()
        {
            // For a new entry there is nothing to load, so Loading is never set here.
            if (!_id.HasValue)
            {
                return;
            }
            
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var coBorrower = await _mortgageRequestManager.GetCoBorrowerAsync(_token, _id.Value);

                if (coBorrower != null)
                {
                    FullName = coBorrower.FullName;
                    RegisterAddress = coBorrower.RegisterAddress;
                    // The entity spells this property ActualAdress, and it maps onto ActualAddress
                    // here.
                    ActualAddress = coBorrower.ActualAdress;
                    INN = coBorrower.Inn;
                    Snils = coBorrower.Snils;
                }
            });

            Loading = false;
        }

        public override void Prepare(CoBorrowerNavigationArgs parameter)
        {
            _token = parameter.Token;
            _id = parameter.Id;
        }

        public IMvxCommand SendCommand => _sendCommand ?? (_sendCommand = new MvxAsyncCommand(OnSend));

        /// <summary>
        /// Part of the IMvxViewModel&lt;CoBorrowerNavigationArgs, bool&gt; result contract; a
        /// caller awaiting this page's result waits on its Task.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only a still-pending source is cancelled, so a result already set by a successful
            // send is kept. Otherwise the caller's await ends with cancellation instead of a
            // value.
            if (CloseCompletionSource != null
                && !CloseCompletionSource.Task.IsCompleted
                && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        async Task OnSend()
        {
            // Loading also works as a re-entry guard, so a second tap while a load or send is
            // running is ignored.
            if (Loading)
                return;

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                Loading = false;
                return;
            }

            Loading = true;

            await ExceptionInterceptor.Intercept(async () => 
            {
                var entity = new CoBorrowerEntity
                {
                    Id = _id,
                    FullName = FullName,
                    RegisterAddress = RegisterAddress,
                    ActualAdress = ActualAddress,
                    Inn = INN,
                    Snils = Snils
                };

                var result = await _mortgageRequestManager.AddCoBorrower(_token, entity);

                // On failure the page stays open with the entered values and an error alert, so
                // the user can send again.
                if (!result)
                {
                    Dialog.Alert(AppResources.Error, null, "ОК");
                }
                else
                {
                    // The true passed here becomes the bool result that the opening page receives.
                    await NavigationService.Close(this, true);
                }
            });

            Loading = false;
        }
    }
}
