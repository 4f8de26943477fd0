/*
 * Fetches a booking description using the developerId and id held by the base class, then sets
 * Description on the main thread. The fetch runs inside ExceptionInterceptor.Intercept, and
 * Loading is cleared only after the task returned by Intercept completes.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Interceptors;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    public sealed class DeveloperBookingTextViewModel : DeveloperInformationTextViewModel
    {
        public DeveloperBookingTextViewModel(IDevelopersManager developersManager)
            : base(developersManager)
        {
        }

        protected override async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var booking = await developersManager.GetBookingAsync(developerId, id);

                InvokeOnMainThread(() =>
                {
                    Description = booking.Description;
                });
            });

            Loading = false;
        }
    }
}
