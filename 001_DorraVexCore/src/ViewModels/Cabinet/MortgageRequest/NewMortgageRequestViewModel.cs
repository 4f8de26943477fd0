/*
 * Collects a full name, a phone and a flat for a new mortgage request, registers it with the
 * server and hands the user on to the filling form. The flat comes from FlatsViewModel through
 * SelectFlatCommand. Each of the three setters re-evaluates SendCommand, which is enabled only
 * when all three values are set. OnSend checks the flat and client with the server, registers the
 * request, awaits the filling form's bool result and closes with that same bool, which
 * MortgageRequestsViewModel uses to decide on a reload.
 */
using System.Linq;
using MvvmCross;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.MortgageRequest;
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Data.Managers.MortgageRequest;
using MvvmCross.Commands;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Cabinet.Flats.MortgageRequest;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;
using Xamarin.Essentials;
using MvvmCross.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest
{
    public partial class NewMortgageRequestViewModel : BasePageModel, IMvxViewModelResult<bool>
    {
        private readonly IMortgageRequestManager _mortgageRequestManager;

        public override string Title => AppStrings.MortgageRequestString;

        public NewMortgageRequestViewModel(IMortgageRequestManager mortgageRequestManager)
        {
            // Phone starts prefilled with "7"; because the Phone setter touches SendCommand, the
            // command is created here during construction.
            Phone = "7";
            // Status is set once here and is not changed anywhere else in this class.
            Status = AppStrings.MortgageRequestStatusFilled;
            _mortgageRequestManager = mortgageRequestManager;
        }

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        private string _status;
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        private string _fullName;
        public string FullName
        {
            get => _fullName;
            set
            {
                SetProperty(ref _fullName, value);
                SendCommand.RaiseCanExecuteChanged();
            }
        }

        private string _phone;
        public string Phone
        {
            get => _phone;
            set
            {
                SetProperty(ref _phone, value);
                SendCommand.RaiseCanExecuteChanged();
            }
        }

        private RecentFlatEntity _flat;
        public RecentFlatEntity Flat
        {
            get => _flat;
            set
            {
                SetProperty(ref _flat, value);
                SendCommand.RaiseCanExecuteChanged();
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancels a result that was never set, so the awaiting caller is released when the
            // view goes away.
            if (CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();
            base.ViewDestroy(viewFinishing);
        }

        private IMvxCommand _deleteComand;
        public IMvxCommand DeleteCommand => _deleteComand
            ?? (_deleteComand = new MvxCommand(OnDelete));

        /// <summary>
        /// Removes the chosen flat; Send stays disabled until another one is picked.
        /// </summary>
        private void OnDelete()
        {
            Flat = null;
        }

        private IMvxCommand _sendCommand;
        public IMvxCommand SendCommand => _sendCommand
            ?? (_sendCommand = new MvxAsyncCommand(OnSend, CanSend));

        private bool CanSend()
        {
            // For example, a name and phone with no flat, or with the flat removed by
            // DeleteCommand, keeps Send disabled.
            if (FullName.IsNotNullNorEmpty() && Phone.IsNotNullNorEmpty() && Flat != null)
            {
                return true;
            }

            return false;
        }

        private async Task OnSend()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    // Unlike the no-connection alerts on the other screens, this one is shown
                    // without being awaited.
                    Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                    return;
                }

                // The flat id must parse as an integer; if it does not, or the phone is empty, the
                // user sees the incorrect flat alert instead.
                if (int.TryParse(Flat.Id, out int flatId)
                    && !string.IsNullOrEmpty(Phone))
                {
                    // Keeps digits only, so "+1 (555) 010-2030" is sent as "15550102030".
                    var phone = new string(Phone.Where(char.IsDigit).ToArray());

                    var mortgageStatus = await _mortgageRequestManager.CheckMortgageStatusAsync(flatId, phone);

                    // If creation is not allowed or registration is unsuccessful, the method ends
                    // with no message and the screen stays open.
                    if (mortgageStatus?.CanCreate == true)
                    {
                        Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("MortgageDemand");

                        // The client id comes from the status check, not from user input.
                        var mortgageRequestRegistration = await _mortgageRequestManager.RegistrationMortgageRequestAsync(FullName, mortgageStatus.ClientId, flatId);

                        if (mortgageRequestRegistration?.IsSuccessRegistration == true)
                        {
                            var token = mortgageRequestRegistration.Token;

                            var mortgageRequestNavigationArgs = new MortgageRequestNavigationArgs()
                            {
                                Token = token,
                            };

                            // The filling form's result is passed straight through as this
                            // screen's own close result.
                            var isSentRequest = await NavigationService.Navigate<FillMortgageRequestViewModel, MortgageRequestNavigationArgs, bool>(mortgageRequestNavigationArgs);

                            await Task.Run(() => NavigationService.Close(this, isSentRequest));
                        }
                    }
                }
                else
                {
                    Dialog.Alert(AppStrings.IncorrectFlat, null, "ОК");
                }
            });

            Loading = false;
        }

        private IMvxCommand _selectFlatCommand;
        public IMvxCommand SelectFlatCommand => _selectFlatCommand
            ?? (_selectFlatCommand = new MvxAsyncCommand(OnSelectFlat));

        private async Task OnSelectFlat()
        {
            // A null result keeps the flat that is already chosen.
            var flat = await NavigationService.Navigate<FlatsViewModel, RecentFlatEntity>();

            if (flat != null)
            {
                Flat = flat;
            }
        }
    }
}
