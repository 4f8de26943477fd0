/*
 * Shows a comparison result passed in as the navigation parameter. Prepare stores the result's
 * image URL for binding and its document link for sharing. Initialize then runs the load command,
 * and LoadDataAsync stops with an alert when there is no network. The share command sends a fixed
 * message ending with the stored link through the platform share sheet, so Prepare must run before
 * sharing.
 */
namespace DorraVex.Core.ViewModels.Cabinet.Comparison
{
    using System.Threading.Tasks;

    using MvvmCross;

    using DorraVex.Core.Commands;
    using DorraVex.Core.Data.DTO.Cabinet;
    using DorraVex.Core.Data.Managers.Cabinet;
    using DorraVex.Core.Extensions;
    using DorraVex.Core.Resources;
    using DorraVex.Core.Services.Analytics;
    using DorraVex.Core.ViewModels.Abstractions;

    using Xamarin.Essentials;

    public class ComparisonResultViewModel : BasePageModel<CompareResponseDto>
    {
        /// <summary>
        /// Set from the response's Href in Prepare and read only when building the share message.
        /// </summary>
        private string _pdfUrl;

        public ComparisonResultViewModel(ICabinetManager cabinetManager)
        {
            ShareCommand = new SafeAsyncCommand(async () => await ShareCmd());
        }

        public string ImageUrl { get; private set; }

        public ISafeAsyncCommand ShareCommand { get; }

        public override void Prepare(CompareResponseDto parameter)
        {
            ImageUrl = parameter.ImageUrl;
            _pdfUrl = parameter.Href;

            // ImageUrl has a plain private setter that raises no notification, so the change is
            // announced here by hand.
            RaisePropertyChanged(nameof(ImageUrl));
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadDataCommand.ExecuteAsync(null);
        }

        public override async Task LoadDataAsync()
        {
            // The network check comes before the base load, so with no network no load is
            // attempted and the user gets an alert instead.
            if (Connectivity.NetworkAccess.HasConnection() is false)
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);

                return;
            }

            await base.LoadDataAsync();
        }

        private async Task ShareCmd()
        {
            // The analytics event is reported before the share sheet opens, so it is counted even
            // if the user then cancels sharing.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_comparison_result_Share");

            var messageText =
                $"В продолжение нашего разговора направляю Вам результаты сравнения по заинтересовавшим Вас квартирам:\n{_pdfUrl}";
            await Share.RequestAsync(new ShareTextRequest { Text = messageText, Title = "Поделиться", });
        }

        public override string Title => AppStrings.ComparisonResultString;
    }
}
