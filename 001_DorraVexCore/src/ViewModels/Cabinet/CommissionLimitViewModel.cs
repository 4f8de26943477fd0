/*
 * Lets the user edit a stored limit as text. The constructor fills Limit from AppSettings. The
 * ChangeLimit command parses the text back, saves it and shows a result alert. On success it also
 * publishes a LimitChangedMessage so subscribers can react.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Messages;
using System.Threading.Tasks;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class CommissionLimitViewModel : BasePageModel
    {
        private string _limit;

        private IMvxCommand _changeLimit;

        public override string Title => AppStrings.TariffCard;

        /// <summary>
        /// Resolved from the IoC container on each access rather than injected.
        /// </summary>
        private IMvxMessenger MvxMessenger
        {
            get
            {
                return Mvx.IoCProvider.Resolve<IMvxMessenger>();
            }
        }

        public string Limit
        {
            get => _limit;
            set => SetProperty(ref _limit, value);
        }

        public IMvxCommand ChangeLimit => _changeLimit ?? (_changeLimit = new MvxAsyncCommand(OnChangeLimit));

        private async Task OnChangeLimit()
        {
            // Only whole numbers pass. Text such as "12.5", empty text or null falls to the error
            // branch and leaves the saved value unchanged.
            if (int.TryParse(Limit, out var limit))
            {
                AppSettings.Limit = limit;

                Dialog.Alert(AppResources.Success, null, "ОК");

                MvxMessenger.Publish(new LimitChangedMessage(this));
            }
            else
            {
                Dialog.Alert(AppResources.Error, null, "ОК");
            }
        }

        public CommissionLimitViewModel()
        {
            Limit = AppSettings.Limit.ToString();
        }
    }
}
