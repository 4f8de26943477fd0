/*
 * One tab of a developer's page, created with the developer's id and name. LoadContentIfNeeded
 * fetches that developer's offers once and maps each one to an item carrying the developer's name.
 * A tap on an item opens the offer page. It passes the offer id, that name as the title, the
 * developer id, and the item's formatted end date as the subtitle.
 */
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Developers;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// The developer page tab with the developer's special offers; a tap opens the offer.
    /// </summary>
    public class DeveloperSpecialOffersViewModel : BasePageModel, IDeveloperPageViewModel
    {
        #region Data
        private readonly IDevelopersManager developersManager;
        /// <summary>
        /// Used both to request the offers and to pass on to the offer page.
        /// </summary>
        private readonly int developerId;
        /// <summary>
        /// Shown as each item's developer and, through the item, as the offer page's title.
        /// </summary>
        private readonly string developerTitle;
        #endregion

        public DeveloperSpecialOffersViewModel(IDevelopersManager developersManager, int developerId, string title)
        {
            this.developersManager = developersManager;
            this.developerId = developerId;
            developerTitle = title;
        }

        #region Properties
        public PageType Type => PageType.SpecialOffers;

        /// <summary>
        /// Upper-cased on each read, for the tab header.
        /// </summary>
        public override string Title => AppStrings.SpecialOffers.ToUpper();

        private bool selected;
        /// <summary>
        /// Set from outside to mark the active tab; nothing in this class reads it.
        /// </summary>
        public bool Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }

        private MvxObservableCollection<DeveloperSpecialOfferItemViewModel> specialOffers;
        public MvxObservableCollection<DeveloperSpecialOfferItemViewModel> SpecialOffers
        {
            get => specialOffers;
            set => SetProperty(ref specialOffers, value);
        }

        private IMvxCommand<DeveloperSpecialOfferItemViewModel> selectionChangedCommand;
        public IMvxCommand<DeveloperSpecialOfferItemViewModel> SelectionChangedCommand => selectionChangedCommand ??=
            new MvxAsyncCommand<DeveloperSpecialOfferItemViewModel>(OnSelectionChangedExecute);
        #endregion

        private async Task OnSelectionChangedExecute(DeveloperSpecialOfferItemViewModel item)
        {
            // DateEnd is the item's already formatted text, or null, not a date value.
            await NavigateTo<DeveloperSpecialOfferViewModel, SpecialOfferNavigationArgs>(new SpecialOfferNavigationArgs
            {
                Id = item.Id,
                Title = item.Developer,
                DeveloperId = developerId,
                DateEnd = item.Date
            });
        }

        /// <summary>
        /// Loads the offers once; a failed or offline load leaves SpecialOffers null, so the next
        /// selection of the tab tries again.
        /// </summary>
        public async Task LoadContentIfNeeded()
        {
            // Any non-null collection counts as loaded, so an empty offer list is not fetched
            // again.
            if (SpecialOffers != null)
                return;

            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                // The manager takes an array of developer ids; this tab always asks for one.
                var offers = await developersManager.GetOffersAsync(new[] { developerId });

                // The Select is deferred, so the collection constructor enumerates it on the main
                // thread.
                var items = offers.Select(offer => new DeveloperSpecialOfferItemViewModel(offer, developerTitle));
                InvokeOnMainThread(() => SpecialOffers = new MvxObservableCollection<DeveloperSpecialOfferItemViewModel>(items));
            });

            Loading = false;
        }
    }
}
