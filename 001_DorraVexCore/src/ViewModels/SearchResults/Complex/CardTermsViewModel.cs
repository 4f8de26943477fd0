/*
 * Loads the card terms for one object and exposes them as Url for the page to display. Prepare
 * stores the id, subtitle and building flag from the navigation args. Initialize then runs the
 * base setup and LoadData, which checks connectivity and fetches the terms through the search
 * objects manager using those stored values.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.Resources;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.SearchResults.Complex
{
    public class CardTermsViewModel : BasePageModel, IMvxViewModel<IdNavigationArgs>
    {
        protected readonly ISearchObjectsManager _searchObjectsManager;
        private bool _isBuildingId = false;
        protected int _id;
        protected string _subtitle;

        /// <summary>
        /// Backing field for Url, holding whatever GetCardTermsAsync returns.
        /// </summary>
        string description;

        public override string Title => AppStrings.BuyTermsString;

        public override string Subtitle => _subtitle;

        public string Url
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public CardTermsViewModel(ISearchObjectsManager searchObjectsManager)
        {
            _searchObjectsManager = searchObjectsManager;
        }

        public void Prepare(IdNavigationArgs parameter)
        {

            _id = parameter.Id;
            _subtitle = parameter.Subtitle;
            // This flag is passed with _id to GetCardTermsAsync in LoadData, so Prepare must run
            // before Initialize.
            _isBuildingId = parameter.IsBuilding;

        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadData();
        }

        public async Task LoadData()
        {
            Loading = true;
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return;
            }

            // If the fetch throws, the assignment is skipped and Url keeps its previous value;
            // handling the failure is left to ExceptionInterceptor.
            await ExceptionInterceptor.Intercept(async () =>
            {
                Url = await _searchObjectsManager.GetCardTermsAsync(_id, _isBuildingId);
            });
            Loading = false;
        }

    }
}
