/*
 * Collects a new client's name, phone, email and comment from bound properties and, on
 * SendCommand, sends them to the cabinet manager as a ClientUpdateRequestDto. The send path checks
 * connectivity, blocks re-entry through Loading, requires a non-empty name and phone, then shows
 * the manager's reply text in an alert and closes the page. Loading is reset in a finally block,
 * so each early return and any exception leave the page ready for another tap.
 */
using MvvmCross.Commands;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Commands;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class AddClientViewModel : BasePageModel
    {
        #region Fields

        private readonly ICabinetManager _cabinetManager;

        #endregion

        #region Properties

        public override string Title => AppStrings.AddClient;

        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _phone;
        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        private string _emil;
        public string Email
        {
            get => _emil;
            set => SetProperty(ref _emil, value);
        }

        private string _comment;
        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        public bool CanDelete { get; set; }

        #endregion

        #region Commands

        public ISafeAsyncCommand SendCommand { get; }

        #endregion

        #region ctor

        public AddClientViewModel(ICabinetManager cabinetManager)
        {
            _cabinetManager = cabinetManager;
            SendCommand = new SafeAsyncCommand(OnSendExec);
            CanDelete = false;
            // The phone starts with a country prefix, so the empty-phone check below only fires if
            // the user clears the field completely.
            Phone = "+7 ";
        }

        #endregion

        #region Private methods

        private async Task OnSendExec()
        {
            try
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");
                    return;
                }

                // Loading doubles as a re-entry guard: a second tap while a send is in flight
                // returns here instead of sending twice. The connectivity check comes first, so an
                // offline tap never sets Loading.
                if (Loading)
                    return;
                Loading = true;
                if (string.IsNullOrEmpty(this.Name))
                {
                    Dialog.Alert(AppResources.InputClientName, null, "ОК");
                    return;
                }

                if (string.IsNullOrEmpty(this.Phone))
                {
                    Dialog.Alert(AppResources.InputClientPhone, null, "ОК");
                    return;
                }

                var request = new ClientUpdateRequestDto
                {
                    Name = this.Name,
                    Phone = this.Phone,
                    Email = this.Email,
                    Comment = this.Comment
                };
                // The manager's result is used as the alert message, and the page closes only
                // after that alert is dismissed.
                var addingResult = await this._cabinetManager.AddClientAsync(request);
                await Dialog.AlertAsync(addingResult, null, "ОК");
                await this.NavigationService.Close(this);
            }
            finally
            {
                Loading = false;
            }
        }

        #endregion
    }
}
