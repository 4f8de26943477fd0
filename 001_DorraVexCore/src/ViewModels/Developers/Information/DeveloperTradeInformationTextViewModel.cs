using System.Threading.Tasks;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Interceptors;

namespace DorraVex.Core.ViewModels.Developers.Information
{
    /// <summary>
    /// The text of one of a developer's trade terms.
    /// </summary>
    public sealed class DeveloperTradeInformationTextViewModel : DeveloperInformationTextViewModel
    {
        public DeveloperTradeInformationTextViewModel(IDevelopersManager developersManager)
            : base(developersManager)
        {
        }

        protected override async Task LoadData()
        {
            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var trade = await developersManager.GetTradeInformationAsync(developerId, id);

                // A missing trade term leaves the text empty.
                InvokeOnMainThread(() => Description = trade?.Description);
            });

            Loading = false;
        }
    }
}
