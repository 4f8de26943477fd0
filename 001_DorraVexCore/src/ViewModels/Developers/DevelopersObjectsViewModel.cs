using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Search;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Developers
{
    /// <summary>
    /// The developer page tab with the developer's residential complexes, loaded page by page; a
    /// tap on a complex opens its buildings.
    /// </summary>
    public class DevelopersObjectsViewModel : RefreshViewModel, IDeveloperPageViewModel
    {
        #region Data
        /// <summary>
        /// A page shorter than this is the last one.
        /// </summary>
        private const int PageSize = 20;

        private readonly ISearchObjectsManager searchObjectsManager;
        private readonly int developerId;
        private bool loaded;
        #endregion

        public DevelopersObjectsViewModel(ISearchObjectsManager searchObjectsManager, int developerId)
        {
            this.searchObjectsManager = searchObjectsManager;
            this.developerId = developerId;
        }

        #region Properties
        public PageType Type => PageType.Objects;

        public override string Title => AppStrings.Object.ToUpper();

        private bool selected;
        public bool Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }

        public MvxObservableCollection<LifeComplexItemViewModel> Items { get; } = new MvxObservableCollection<LifeComplexItemViewModel>();
        #endregion

        /// <summary>
        /// Loads the first page once; until a load succeeds, each selection of the tab tries again.
        /// </summary>
        public async Task LoadContentIfNeeded()
        {
            if (loaded)
                return;

            Loading = true;
            await ReloadContent();
            Loading = false;
        }

        #region Supportive functions
        /// <summary>
        /// The search that lists the complexes: the developer's flats in the chosen city, city 1
        /// when none is chosen.
        /// </summary>
        protected virtual SearchObjectsEntity CreateSearchObjects()
        {
            return new SearchObjectsEntity
            {
                CityId = AppSettings.CityObject?.Id ?? 1,
                DevelopersIds = new[] { developerId },
                BuildingType = BuildingType.New,
                PropertyType = PropertyType.Flat
            };
        }

        protected override async Task ReloadContent()
        {
            var items = await LoadPage(0);
            if (items == null)
                return;

            loaded = true;
            InvokeOnMainThread(() => Items.ReplaceWith(items));
        }

        protected override async Task LoadMoreContent()
        {
            var items = await LoadPage(Items.Count);
            if (items != null)
                InvokeOnMainThread(() => Items.AddRange(items));
        }

        /// <summary>
        /// Null when offline or when the request failed, so the list stays as it was.
        /// </summary>
        private async Task<List<LifeComplexItemViewModel>> LoadPage(int offset)
        {
            if (!Connectivity.NetworkAccess.HasConnection())
            {
                await Dialog.AlertWithDelayAsync(AppStrings.NoInternetConnectionMessage);
                return null;
            }

            List<LifeComplexItemViewModel> items = null;
            await ExceptionInterceptor.Intercept(async () =>
            {
                var result = await searchObjectsManager.SearchObjectsListSimpleAsync(CreateSearchObjects(), offset, PageSize);

                items = result?.Objects == null
                    ? new List<LifeComplexItemViewModel>()
                    : result.Objects.Select(SetupItem).ToList();
                CanLoadMore = items.Count == PageSize;
            });

            return items;
        }

        private LifeComplexItemViewModel SetupItem(LifeBlockSimpleEntity complex)
        {
            return new LifeComplexItemViewModel(complex, ShowBuildingsAsync, PropertyType.Flat, BuildingType.New);
        }

        /// <summary>
        /// Opens the buildings of one complex, searched with this list's filter narrowed to it.
        /// </summary>
        private async Task ShowBuildingsAsync(LifeBlockSimpleEntity complex)
        {
            // Complexes with a non-numeric Id are ignored.
            if (!int.TryParse(complex.Id, out int id))
                return;

            var searchObjects = CreateSearchObjects();
            searchObjects.LifeComplexesIds = new List<int> { id };

            await NavigateTo<ResultsBuildingViewModel, ResultsBuildingNavigationArgs>(new ResultsBuildingNavigationArgs(searchObjects, complex));
        }
        #endregion
    }
}
