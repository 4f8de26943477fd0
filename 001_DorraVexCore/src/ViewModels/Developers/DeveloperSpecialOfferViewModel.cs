using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Developers;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.ViewModels.NavigationArgs.Developers;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// One special offer: its picture, name and text above the complexes it covers, which are
    /// listed as on the developer's objects tab.
    /// </summary>
    public class DeveloperSpecialOfferViewModel : DevelopersObjectsViewModel, IMvxViewModel<SpecialOfferNavigationArgs>
    {
        #region Data
        private readonly IDevelopersManager developersManager;
        private int offerId;
        private string title;
        #endregion

        public DeveloperSpecialOfferViewModel(
            IDevelopersManager developersManager,
            ISearchObjectsManager searchObjectsManager)
            : base(searchObjectsManager, 0)
        {
            this.developersManager = developersManager;
        }

        #region Properties
        /// <summary>
        /// The developer's name.
        /// </summary>
        public override string Title => title;

        private string image;
        public string Image
        {
            get => image;
            set => SetProperty(ref image, value);
        }

        private string offerTitle;
        public string OfferTitle
        {
            get => offerTitle;
            set => SetProperty(ref offerTitle, value);
        }

        private string description;
        /// <summary>
        /// The offer's text in HTML.
        /// </summary>
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }
        #endregion

        /// <summary>
        /// The end date, display text such as "По 05 марта 2024 г.", becomes the subtitle.
        /// </summary>
        public void Prepare(SpecialOfferNavigationArgs parameter)
        {
            offerId = parameter.Id;
            title = parameter.Title;
            Subtitle = parameter.DateEnd;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadOffer();
            await LoadContentIfNeeded();
        }

        /// <summary>
        /// The offer alone picks its complexes, whichever developer's they are.
        /// </summary>
        protected override SearchObjectsEntity CreateSearchObjects()
        {
            var searchObjects = base.CreateSearchObjects();
            searchObjects.DevelopersIds = null;
            searchObjects.Offer = offerId;
            return searchObjects;
        }

        private async Task LoadOffer()
        {
            if (!Connectivity.NetworkAccess.HasConnection())
                return;

            Loading = true;

            await ExceptionInterceptor.Intercept(async () =>
            {
                var offer = await developersManager.GetOfferAsync(offerId);

                InvokeOnMainThread(() =>
                {
                    Image = offer.Image;
                    OfferTitle = offer.Name;
                    Description = offer.Description;
                });
            });

            Loading = false;
        }
    }
}
