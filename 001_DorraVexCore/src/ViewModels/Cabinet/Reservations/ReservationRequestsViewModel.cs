/*
 * Lists a user's reservation requests and shows one in detail. ReservationRequestsViewModel loads
 * the requests through the cabinet manager on initialize. It wraps each request in a
 * ReservationRequestsItem that exposes entity fields for binding, and an item click navigates to
 * ReservationRequestViewModel with the raw entity. That detail model copies the fields into
 * bindable properties in Prepare, and can open the flat's complex details page when the flat id is
 * numeric.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.Reservations
{
    /// <summary>
    /// Read-only wrapper over a reservation entity. Every getter reads the entity live, and the
    /// flat fields are null when the entity has no flat.
    /// </summary>
    public class ReservationRequestsItem
    {
        public ReservationResponseEntity Entity { get; }

        public string Status
        {
            get
            {
                return Entity.Status;
            }
        }

        public string ClientName
        {
            get
            {
                return Entity.ClientName;
            }
        }

        public string ClientPhone
        {
            get
            {
                return Entity.ClientPhone;
            }
        }

        public string FlatId
        {
            get
            {
                return Entity.Flat?.Id;
            }
        }

        public string BuildingId
        {
            get
            {
                return Entity.Flat?.BuildingId;
            }
        }

        public string BuildingTitle
        {
            get
            {
                return Entity.Flat?.BuildingTitle;
            }
        }

        public string ObjectTitle
        {
            get
            {
                return Entity.Flat?.ObjectTitle;
            }
        }

        public string DevHeader
        {
            get
            {
                return Entity.Flat?.DevHeader;
            }
        }

        public string DateCompletion
        {
            get
            {
                // Exposes CompletionType, not DateCompletion, under this name, and the detail
                // model does the same for display.
                return Entity.Flat?.CompletionType;
            }
        }

        public ReservationRequestsItem(ReservationResponseEntity entity)
        {
            Entity = entity;
        }
    }

    /// <summary>
    /// Page model whose Items collection is replaced as a whole on each successful load.
    /// </summary>
    public class ReservationRequestsViewModel : CabinetBasePageModel<ReservationRequestsItem>
    {
        private IMvxCommand<ReservationRequestsItem> _itemClickCommand;

        public override string Title => AppStrings.Booking;

        public ReservationRequestsViewModel(ICabinetManager cabinetManager) : base(cabinetManager)
        {
        }

        /// <summary>
        /// Loads the list when the page is initialized. LoadData is public, so it can be called
        /// again to refresh.
        /// </summary>
        public override async Task Initialize()
        {
            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;

            await Interceptors.ExceptionInterceptor.Intercept(async () =>
            {
                // Without network access the user is alerted and Items keeps its previous
                // contents.
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var reservationRequests = await _cabinetManager.GetReservationRequests();

                // A null or empty result leaves the current Items as they are rather than clearing
                // them.
                if (!reservationRequests.IsNullOrEmpty())
                {
                    // The query is deferred and is enumerated only when the collection is built
                    // inside the main-thread callback.
                    var items = reservationRequests
                        .Select(x => new ReservationRequestsItem(x));

                    // Items is replaced on the main thread because views are bound to it.
                    InvokeOnMainThread(() =>
                    {
                        Items = new MvxObservableCollection<ReservationRequestsItem>(items);
                    });
                }
            });

            Loading = false;
        }

        public IMvxCommand<ReservationRequestsItem> ItemClickCommand => _itemClickCommand ??
        (_itemClickCommand = new MvxAsyncCommand<ReservationRequestsItem>(OnItemClick));

        /// <summary>
        /// Passes the underlying entity, not the wrapper, as the detail page's parameter.
        /// </summary>
        private async Task OnItemClick(ReservationRequestsItem item)
        {
            await NavigateTo<ReservationRequestViewModel, ReservationResponseEntity>(item.Entity);
        }
    }

    /// <summary>
    /// Detail page for one reservation. Prepare must run with a non-null entity before any property
    /// or command is used.
    /// </summary>
    public class ReservationRequestViewModel : Abstractions.BasePageModel<ReservationResponseEntity>
    {
        private ReservationResponseEntity _entity;

        private string _status;
        private string _clientName;
        private string _clientPhone;

        private string _manager;
        private string _managerPhone;
        private string _managerComment;

        private string _buildingTitle;
        private string _objectTitle;
        private string _devHeader;
        private string _dateCompletion;
        private string _totalCost;
        private string _flatArea;
        private string _flatNumRooms;

        private ISafeAsyncCommand _showFlatCommand;

        public override string Title => AppStrings.Booking;

        public ReservationRequestViewModel()
        {
        }

        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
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

        public string Manager
        {
            get => _manager;
            set => SetProperty(ref _manager, value);
        }

        public string ManagerPhone
        {
            get => _managerPhone;
            set => SetProperty(ref _managerPhone, value);
        }

        public string ManagerComment
        {
            get => _managerComment;
            set => SetProperty(ref _managerComment, value);
        }

        public string BuildingTitle
        {
            get => _buildingTitle;
            set => SetProperty(ref _buildingTitle, value);
        }

        public string ObjectTitle
        {
            get => _objectTitle;
            set => SetProperty(ref _objectTitle, value);
        }

        public string DevHeader
        {
            get => _devHeader;
            set => SetProperty(ref _devHeader, value);
        }

        public string DateCompletion
        {
            get => _dateCompletion;
            set => SetProperty(ref _dateCompletion, value);
        }

        public string TotalCost
        {
            get => _totalCost;
            set => SetProperty(ref _totalCost, value);
        }

        public string FlatArea
        {
            get => _flatArea;
            set => SetProperty(ref _flatArea, value);
        }

        public string FlatNumRooms
        {
            get => _flatNumRooms;
            set => SetProperty(ref _flatNumRooms, value);
        }

        public ISafeAsyncCommand ShowFlatCommand => _showFlatCommand ??
        (_showFlatCommand = new SafeAsyncCommand(OnShowFlatCommand));

        private async Task OnShowFlatCommand()
        {
            // The flat id arrives as text, and the command does nothing when it is missing or not
            // an integer. For example, "123" navigates with 123, while null or "A-5" is ignored.
            if (int.TryParse(_entity.Flat?.Id, out var flatId))
            {
                // Missing flat fields are passed as empty strings rather than null.
                var objectTitle = _entity.Flat?.ObjectTitle ?? string.Empty;
                var dateCompletion = _entity.Flat?.DateCompletion ?? string.Empty;
                var numRooms = _entity.Flat?.NumRooms ?? string.Empty;

                // Property type and building type are fixed to a flat in a new building.
                var arg = new NavigationArgs.Complex.ComplexDetailsNavigationArgs(
                    flatId,
                    objectTitle,
                    dateCompletion,
                    numRooms,
                    false,
                    PropertyType.Flat,
                    BuildingType.New);

                await NavigateTo<SearchResults.Complex.ComplexDetailsViewModel, NavigationArgs.Complex.ComplexDetailsNavigationArgs>(arg);
            }
        }

        public override void Prepare(ReservationResponseEntity parameter)
        {
            _entity = parameter;

            Status = _entity.Status;
            ClientName = _entity.ClientName;
            ClientPhone = _entity.ClientPhone;

            Manager = _entity.Manager;
            ManagerPhone = _entity.ManagerPhone;
            ManagerComment = _entity.ManagerComment;

            BuildingTitle = _entity.Flat?.BuildingTitle;
            ObjectTitle = _entity.Flat?.ObjectTitle;
            DevHeader = _entity.Flat?.DevHeader;
            DateCompletion = _entity.Flat?.CompletionType;

            // When Flat is null the whole chain is null and the empty string applies. Otherwise
            // AreaAll's own ToString result is used.
            FlatArea = _entity.Flat?.AreaAll.ToString() ?? string.Empty;
            FlatNumRooms = GetFlatRooms();

            // A missing flat gives the type's default of zero, so the label still shows a value.
            var cost = _entity?.Flat?.TotalCost ?? default;
            // The cost is shown in thousands: 4500000 becomes 4500 before
            // AppStrings.FlatTotalCostFormat formats it.
            TotalCost = string.Format(AppStrings.FlatTotalCostFormat, cost / 1000d);
        }

        private string GetFlatRooms()
        {
            // Studios get a fixed label and skip the room count.
            if (_entity.Flat?.IsStudio == true)
            {
                return "С";
            }

            // Otherwise the room count gets the "К" suffix, so NumRooms 2 gives "2К". With no flat
            // the result is just "К", because null concatenates as an empty string.
            return _entity.Flat?.NumRooms + "К";
        }
    }
}
