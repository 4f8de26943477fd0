/*
 * Drives the personal cabinet menu screen. It shows the signed-in agent's profile values, read
 * live from AppSettings, and a version line. Every menu entry, whether it comes from the item list
 * or from one of the dedicated commands, funnels into NavigateToCabinetItem. That method reports
 * most choices to analytics and then opens the matching screen, switches the app to the basket
 * tab, opens a deals list filtered by stage, fetches a document link to open, or logs out and
 * returns to login. The document loads run on their own and signal progress through Loading.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Commands;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.Comparison;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Core.ViewModels.Login;
using DorraVex.Core.ViewModels.Messages;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using PCLAppConfig;
using DorraVex.Core.ViewModels.Comission;
using DorraVex.Core.Data.Managers.Login;
using DorraVex.Core.Data.Managers.Cabinet;
using System.Linq;
using DorraVex.Core.ViewModels.NavigationArgs;
using MvvmCross;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public sealed class CabinetMainViewModel : BasePageModel
    {
        IMvxCommand<CabinetItemType> selectionChangedCommand;
        IEnumerable<CabinetItemViewModel> _items;

        public override string Title => AppStrings.Cabinet;

        public string Name => AppSettings.Name;

        public string AgencyName => AppSettings.AgencyName;

        public string AgencyLogo => AppSettings.AgencyLogo;

        public string Phone => AppSettings.Phone;

        public string Email => AppSettings.Email;

        public IEnumerable<CabinetItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Created on first access and cached, so bindings always see the same command instance.
        /// </summary>
        public IMvxCommand<CabinetItemType> SelectionChangedCommand => selectionChangedCommand ??
            (selectionChangedCommand = new MvxAsyncCommand<CabinetItemType>(NavigateToCabinetItem));

        /// <summary>
        /// Unlike SelectionChangedCommand, this builds a new command on every read.
        /// </summary>
        public ISafeAsyncCommand LogoutCommand => new SafeAsyncCommand(LogoutAsync);

        /// <summary>
        /// Built as the localized version label, the app version, the build in parentheses, then a
        /// label only when the IsTestServerEnabled config value parses as true. For example,
        /// version 1.2 with build 45 gives "&lt;label&gt; 1.2 (45) " with the test label appended.
        /// A missing key makes Convert.ToBoolean return false. Text that is not a boolean throws
        /// FormatException whenever the property is read.
        /// </summary>
        public string AppVersion => AppStrings.VersionString + " " +
                                    AppInfo.VersionString + " (" + AppInfo.BuildString + ") " +
                                    (Convert.ToBoolean(ConfigurationManager.AppSettings["IsTestServerEnabled"])
                                        ? "Тестовый сервер"
                                        : string.Empty);

        public IMvxCommand BasketCmd { get; }

        public IMvxCommand CompareCmd { get; }

        public IMvxCommand RecentCmd { get; }

        public IMvxCommand SingleFormCmd { get; }

        public IMvxCommand BanksTermsCmd { get; }

        public IMvxCommand CommissionRewardCmd { get; }

        public IMvxCommand ClientsCmd { get; }

        public IMvxCommand AllStagesCmd { get; }

        public IMvxCommand ShowStageCmd { get; }

        public IMvxCommand BookingStageCmd { get; }

        public IMvxCommand MortgageRequestStageCmd { get; }

        public IMvxCommand RecordStageCmd { get; }

        public IMvxCommand CommissionPayStageCmd { get; }


        public IMvxCommand ExitCmd { get; }

        /// <summary>
        /// Single dispatch point for all cabinet entries. Item types not listed in the switch do
        /// nothing.
        /// </summary>
        private async Task NavigateToCabinetItem(CabinetItemType itemType)
        {
            switch (itemType)
            {
                case CabinetItemType.Clients:
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_cabinet_Clients");
                    await NavigateTo<ClientsViewModel>();
                    break;
                case CabinetItemType.Basket:
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_cabinet_AgentBasket");
                    // The basket is a tab, so instead of pushing a page this publishes a message
                    // carrying the tab index for whoever hosts the tabs.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new TabNavigationMessage(this, (int)NavigationTabType.Basket));
                    break;
                case CabinetItemType.Comparison:
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_cabinet_Comparison");
                    await NavigateTo<ComparisonViewModel>();
                    break;
                case CabinetItemType.Transactions:
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_cabinet_Deals");
                    await NavigateTo<TransactionsViewModel>();
                    break;
                case CabinetItemType.Commission:
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_personalaccount_CommissionPayment");
                    await NavigateTo<CommissionListViewModel>();
                    break;
                case CabinetItemType.RecentViewed:
                    Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_cabinet_RecentlyViewed");
                    await NavigateTo<RecentViewedFlatsViewModel>();
                    break;
                case CabinetItemType.Exit:
                    // The quit analytics event is reported inside LogoutAsync, so this case does
                    // not report it here.
                    await LogoutAsync();
                    break;
                // The stage cases all open the same deals screen and differ only in the StageType
                // passed as its parameter. None of them reports an analytics event.
                case CabinetItemType.AllStages:
                    await NavigateTo<DealsViewModel, StageType>(StageType.AllStages);
                    break;
                case CabinetItemType.ShowStage:
                    await NavigateTo<DealsViewModel, StageType>(StageType.Show);
                    break;
                case CabinetItemType.Booking:
                    await NavigateTo<DealsViewModel, StageType>(StageType.Booking);
                    break;
                case CabinetItemType.MortgegeRequest:
                    await NavigateTo<DealsViewModel, StageType>(StageType.Request);
                    break;
                case CabinetItemType.ContractStage:
                    await NavigateTo<DealsViewModel, StageType>(StageType.Contract);
                    break;
                case CabinetItemType.CommissionStage:
                    await NavigateTo<DealsViewModel, StageType>(StageType.Commission);
                    break;
                case CabinetItemType.SingleFormPN:
                    // LoadPNForm and LoadBanksForm are async void and are not awaited. The command
                    // therefore finishes before the link is fetched, and progress is shown only
                    // through Loading.
                    LoadPNForm();
                    break;
                case CabinetItemType.BanksTerms:
                    LoadBanksForm();
                    break;
            }
        }

        /// <summary>
        /// Each named command is a thin wrapper that forwards a fixed CabinetItemType, so menu
        /// behaviour lives only in NavigateToCabinetItem.
        /// </summary>
        public CabinetMainViewModel()
        {
            BasketCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.Basket);
            });
            CompareCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.Comparison);
            });
            RecentCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.RecentViewed);
            });
            SingleFormCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.SingleFormPN);
            });
            BanksTermsCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.BanksTerms);
            });
            CommissionRewardCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.Commission);
            });
            ClientsCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.Clients);
            });
            AllStagesCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.AllStages);
            });
            ShowStageCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.ShowStage);
            });
            BookingStageCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.Booking);
            });
            MortgageRequestStageCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.MortgegeRequest);
            });
            RecordStageCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.ContractStage);
            });
            CommissionPayStageCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.CommissionStage);
            });
            ExitCmd = new MvxAsyncCommand(async () =>
            {
                await NavigateToCabinetItem(CabinetItemType.Exit);
            });
        }

        /// <summary>
        /// Reports first, then waits for the login manager to finish logging out before showing the
        /// login screen.
        /// </summary>
        private async Task LogoutAsync()
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_cabinet_quit");
            await Mvx.IoCProvider.Resolve<ILoginManager>().LogoutAsync();
            await NavigateTo<LoginViewModel>();
        }

        /// <summary>
        /// Fetches the single-form document link and opens it in the document viewer. An empty or
        /// null link leaves the user on this screen with no message.
        /// </summary>
        private async void LoadPNForm()
        {
            Loading = true;

            try
            {
                var link = await Mvx.IoCProvider.Resolve<ICabinetManager>().GetSingleFormPn();

                if (link.IsNotNullNorEmpty())
                {
                    // The document name is the text after the last '/', so "files/form.pdf" gives
                    // "form.pdf". A link without any '/' is used whole as the name.
                    await NavigateTo<OpenDocumentViewModel, DocumentNavigationArgs>(new DocumentNavigationArgs(link.Split('/').LastOrDefault(), link, true));
                }
            }
            catch (Exception ex)
            {
                // Any failure from the fetch or the navigation is shown as an alert with the
                // exception message. Because nothing is rethrown, the Loading reset below runs on
                // both paths.
                Dialog.Alert(ex.Message, null, "ОК");
            }

            Loading = false;
        }

        private async void LoadBanksForm()
        {
            Loading = true;
            // Unlike the single-form path, this method reports its own analytics event.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("menu_ personalaccount_mortage_ConditionBanks");
            try
            {
                var link = await Mvx.IoCProvider.Resolve<ICabinetManager>().GetBanksTerms();

                if (link.IsNotNullNorEmpty())
                {
                    await NavigateTo<OpenDocumentViewModel, DocumentNavigationArgs>(new DocumentNavigationArgs(link.Split('/').LastOrDefault(), link, true));
                }
            }
            catch (Exception ex)
            {
                Dialog.Alert(ex.Message, null, "ОК");
            }

            Loading = false; 
        }
    }
}
