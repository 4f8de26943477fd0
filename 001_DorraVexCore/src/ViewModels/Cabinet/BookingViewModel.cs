/*
 * Shows the booking history. Initialize loads entries from the cabinet manager and wraps each in a
 * BookingItemViewModel without a selection callback, so selecting rows here never changes any
 * counter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Managers.Cabinet;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public sealed class BookingViewModel : CabinetBasePageModel<BookingItemViewModel>
    {
        public override string Title => AppStrings.Booking;

        public BookingViewModel(ICabinetManager cabinetManager)
            : base(cabinetManager)
        { }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;
            await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Xamarin.Essentials.Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                    // Without a connection the lambda returns early and Items stays as it was;
                    // Loading is still cleared below.
                    return;
                }


                var entities = await _cabinetManager.GetBookingHistoryAsync();

                // A null response yields an empty collection rather than a null Items.
                var viewModels = entities == null
                    ? new List<BookingItemViewModel>()
                    : entities.Select(x => new BookingItemViewModel(x)).ToList();

                // Items is replaced on the main thread because its change notification drives the
                // bound views.
                InvokeOnMainThread(() =>
                {
                    Items = new MvvmCross.ViewModels.MvxObservableCollection<BookingItemViewModel>(viewModels);
                });
            });

            Loading = false;
        }
    }
}
