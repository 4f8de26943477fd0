/*
 * Shared base for login screens: it holds the entered text and the commands common to them.
 * ReceiveCodeCommand is enabled whenever the text is not blank. Subclasses supply the label
 * through Description and the actual request through ReceiveCodeAsync. Skip and become-partner
 * each report an analytics event, then navigate.
 */
using MvvmCross;
using MvvmCross.Commands;
using DorraVex.Core.Commands;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.MortgageCalculator;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.Login
{
    public class LoginViewModelBase : BasePageModel
    {
        private string loginData;

        public LoginViewModelBase()
        {
            // The command is built in the constructor, which runs before any LoginData assignment.
            // The setter calls it without a null check.
            ReceiveCodeCommand = new SafeAsyncCommand(async () => await ReceiveCodeAsync(),
                () => CanReceiveCode);

            SkipCommand = new MvxAsyncCommand(Skip);
            BecomePartnerCommand = new MvvmCross.Commands.MvxAsyncCommand(BecomePartner);
        }

        public virtual string Description { get; }

        public string LoginData
        {
            get => loginData;
            set
            {
                SetProperty(ref loginData, value);
                RaisePropertyChanged(() => CanReceiveCode);
                // Unlike CanReceiveCode, ShowClearButton has no setter of its own, so its change
                // is raised here.
                RaisePropertyChanged(() => ShowClearButton);
                ReceiveCodeCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ShowClearButton => LoginData.IsNotNullNorEmpty();

        /// <summary>
        /// Whitespace-only text does not count as input.
        /// </summary>
        public bool CanReceiveCode => !string.IsNullOrWhiteSpace(loginData);

        public IMvxAsyncCommand SkipCommand { get; }

        public IMvxAsyncCommand BecomePartnerCommand { get; }

        private async Task Skip()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_SkipLogin");
            // Navigation happens only when no token is stored.
            if (string.IsNullOrEmpty(AppSettings.Token))
            {
                await NavigateTo<MortgageCalculatorViewModel>();
            }
        }

        public ISafeAsyncCommand ReceiveCodeCommand { get; }

        protected virtual async Task ReceiveCodeAsync()
        {
            // The default implementation does nothing beyond yielding. Subclasses override it to
            // send the request.
            await Task.Yield();
        }

        private async Task BecomePartner()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_login_btn_BePartner");
            await NavigateTo<BecomePartnerViewModel>();
        }
    }
}
