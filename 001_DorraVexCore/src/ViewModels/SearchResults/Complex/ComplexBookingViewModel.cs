/*
 * Collects client and agent contact details plus a message, and sends a reservation request for
 * one flat. Prepare takes the first flat id from the navigation args and prefills the agent fields
 * from app settings. SendCommand runs OnSendExec, which checks connectivity and uses Loading to
 * guard against overlapping sends. It then validates the client fields, posts the request through
 * the search objects manager, and reports success or the returned error in a dialog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.DTO.SearchResult.Booking;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class ComplexBookingViewModel : BasePageModel<ComplexFlatNavArgs>
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        /// <summary>
        /// Set once in Prepare; it is 0 when the navigation args carry no flat ids, because
        /// FirstOrDefault returns the default int.
        /// </summary>
        private int _flatId;
        
        private string _agentName;
        private string _agentPhone;
        private string _clientName;
        private string _message;
        private string _clientPhone;

        public ComplexBookingViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
            
            SendCommand = new SafeAsyncCommand(OnSendExec);
        }

        public ISafeAsyncCommand SendCommand { get; }

        private async Task OnSendExec()
        {
            // Tracks whether this run set Loading, so the finally block clears it only in that
            // case; an early return for no connection or an already running send leaves the other
            // run's Loading untouched.
            var ownsLoading = false;
            try
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    Dialog.Alert(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                // A second tap while a send is in flight returns here without sending a request.
                if (Loading) return;
                
                Loading = true;
                ownsLoading = true;

                // Fields are checked in the order name, phone, message, and only the first empty
                // one is reported; Loading is still cleared by the finally block.
                if (string.IsNullOrEmpty(ClientName))
                {
                    Dialog.Alert(AppResources.InputClientName);
                    return;
                }

                if (string.IsNullOrEmpty(ClientPhone))
                {
                    Dialog.Alert(AppResources.InputClientPhone);
                    return;
                }

                if (string.IsNullOrEmpty(Message))
                {
                    Dialog.Alert(AppResources.InputMessage);
                    return;
                }
                
                var request = new ComplexSendReservastionRequestDto
                {
                    ClientPhone = ClientPhone,
                    ClientName = ClientName,
                    AgentPhone = AgentPhone,
                    AgentName = AgentName,
                    FlatId = _flatId,
                    Message = Message
                };

                // The manager returns a tuple; an empty error string together with a Reservation
                // whose Send is true is the only success case.
                var (result, error) = await _searchObjectsManager.SendReservastion(request);

                if (string.IsNullOrEmpty(error))
                {
                    if (result?.Reservation != null && result.Reservation.Send)
                    {
                        Dialog.Alert(AppResources.Success);
                        return;
                    }
                }
                
                // Reached when an error was returned or the reservation was not marked as sent.
                Dialog.Alert(error);
            }
            finally
            {
                if (ownsLoading) Loading = false;
            }
        }

        public string AgentName
        {
            get => _agentName;
            set => SetProperty(ref _agentName, value);
        }

        public string AgentPhone
        {
            get => _agentPhone;
            set => SetProperty(ref _agentPhone, value);
        }

        public string ClientName
        {
            get => _clientName;
            set => SetProperty(ref _clientName, value);
        }

        public string ClientPhone
        {
            get => _clientPhone;
            set => SetProperty(ref _clientPhone, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        
        public override void Prepare(ComplexFlatNavArgs parameter)
        {
            _flatId = parameter.FlatIds.FirstOrDefault();
            // Agent fields come from stored app settings and remain editable through their bound
            // properties.
            AgentName = AppSettings.Name;
            AgentPhone = AppSettings.Phone;
        }
        
        public override string Title => AppResources.BokingApp;
    }
}
