/*
 * Edits a single client. Prepare stores the client id from the navigation arguments, and
 * Initialize then loads that client into the bound fields. SendCommand validates the fields and
 * posts them as an update. DeleteCommand removes the client and closes the screen. Every server
 * call checks connectivity first and toggles Loading around the work.
 */
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class ClientViewModel : BasePageModel<IdNavigationArgs>
    {
        private readonly ICabinetManager _cabinetManager;

        /// <summary>
        /// Set only in Prepare. MvvmCross calls Prepare before Initialize, so LoadData, send and
        /// delete all use this id.
        /// </summary>
        private int _id;
        private string _name;
        private string _phone;
        private string _emil;
        private string _comment;
        private string _dateAdd;
        private IMvxCommand _deleteCommand;

        public override string Title => AppStrings.Client;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }
        public string Email
        {
            get => _emil;
            set => SetProperty(ref _emil, value);
        }
        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }
        public string DateAdd
        {
            get => _dateAdd;
            set => SetProperty(ref _dateAdd, value);
        }
        /// <summary>
        /// Starts as true in the constructor and is never changed by this class.
        /// </summary>
        public bool CanDelete { get; set; }

        public ISafeAsyncCommand SendCommand { get; }
        public IMvxCommand DeleteCommand => _deleteCommand ??
            (_deleteCommand = new MvxAsyncCommand(OnDeleteCommand));

        /// <summary>
        /// Runs the delete through the exception interceptor. It then shows whatever message text
        /// the manager returned and closes the page after the user dismisses the alert.
        /// </summary>
        private async Task OnDeleteCommand()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");

                return;
            }
            Loading = true;
            string result = string.Empty;
            await ExceptionInterceptor.Intercept(async () =>
            {
                result = await _cabinetManager.DeleteClientAsync(_id);
            });
            Loading = false;
            await Dialog.AlertAsync(result, null, "ОК");

            await NavigationService.Close(this);
        }

        public ClientViewModel(Data.Managers.Cabinet.ICabinetManager cabinetManager)
        {
            _cabinetManager = cabinetManager;
            SendCommand = new SafeAsyncCommand(OnSendExec);

            CanDelete = true;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadData();
        }

        /// <summary>
        /// The connectivity check comes before the Loading guard, so an offline tap alerts even
        /// while a load is running.
        /// </summary>
        private async Task OnSendExec()
        {
            try
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    Dialog.Alert(AppStrings.NoInternetConnectionMessage, null, "ОК");

                    return;
                }

                // Drops a tap while another operation is in progress, which keeps two updates from
                // overlapping.
                if (Loading)
                {
                    return;
                }

                Loading = true;

                // Name and phone are required, but email and comment may be empty. These early
                // returns happen after Loading is set, so the finally block is what clears it
                // again.
                if (string.IsNullOrEmpty(Name))
                {
                    Dialog.Alert(AppResources.InputClientName, null, "ОК");
                    return;
                }

                if (string.IsNullOrEmpty(Phone))
                {
                    Dialog.Alert(AppResources.InputClientPhone, null, "ОК");
                    return;
                }

                var dto = new ClientUpdateRequestDto
                {
                    Id = _id,
                    Name = Name,
                    Phone = Phone,
                    Email = Email,
                    Comment = Comment
                };

                // A true result shows the success alert, and false shows the generic error alert.
                // An exception skips both alerts and only clears Loading.
                var result = await _cabinetManager.UpdateClientAsync(dto);

                if (result)
                {
                    Dialog.Alert(AppResources.Success, null, "ОК");
                }
                else
                {
                    Dialog.Alert(AppResources.Error, null, "ОК");
                }
            }
            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// When the manager returns null, the fields keep their current values. When the device is
        /// offline, the alert shows and Loading is still cleared afterwards.
        /// </summary>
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

                var client = await _cabinetManager.GetClientAsync(_id);
                if (client != null)
                {
                    Name = client.Name;
                    Phone = client.Phone;
                    Email = client.Email;
                    Comment = client.Comment;
                    DateAdd = client.DateAdd;
                }
            });
            Loading = false;
        }

        public override void Prepare(IdNavigationArgs parameter)
        {
            _id = parameter.Id;
        }
    }
}
