/*
 * Lists the user's recently viewed flats as one page of a flat picker and hands a tapped flat to a
 * callback supplied by whoever creates the page. LoadContentIfNeeded fetches the list through the
 * search-objects manager and, once loaded is set, returns at once on later calls; an offline
 * attempt leaves it free to try again. ClickItemCommand passes the tapped item's RecentFlat to
 * that callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Data.Managers.SearchObjects;
using DorraVex.Core.Extensions;
using DorraVex.Core.Interceptors;
using DorraVex.Core.ViewModels.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Flats
{
    public class RecentViewedFlatsPageViewModel : BasePageModel, IFlatPage
    {
        private readonly ISearchObjectsManager _searchObjectsManager;
        /// <summary>
        /// May be null, in which case OnClickItem does nothing.
        /// </summary>
        private readonly Action<RecentFlatEntity> _selectAction;
        private bool loaded;
        private MvxObservableCollection<FlatItem> _items;
        private IMvxCommand _clickItemCommand;

        public override string Title => Resources.AppStrings.FlatViewed;

        public FlatPageType PageType => FlatPageType.RecentViewed;

        public bool Selected { get; set; }

        public MvxObservableCollection<FlatItem> Items { get => _items; set => SetProperty(ref _items, value); }

        public RecentViewedFlatsPageViewModel(ISearchObjectsManager searchObjectsManager, Action<RecentFlatEntity> selectAction)
        {
            _searchObjectsManager = searchObjectsManager;
            _selectAction = selectAction;
        }

        public async Task LoadContentIfNeeded()
        {
            if (loaded)
            {
                return;
            }

            Loading = true;
            
            // loaded takes the interceptor's result only when the list was actually fetched, so the
            // early offline return leaves it false.
            var fetched = false;
            loaded = await ExceptionInterceptor.Intercept(async () =>
            {
                if (!Connectivity.NetworkAccess.HasConnection())
                {
                    await Dialog.AlertWithDelayAsync(Resources.AppStrings.NoInternetConnectionMessage);
                    return;
                }

                var recentFlats = await _searchObjectsManager.GetRecentViewedFlatsAsync();

                // Each fetched entity is wrapped in a FlatItem, which keeps it as RecentFlat for
                // the click callback.
                var items = recentFlats.Select(item => new FlatItem(item)).ToList();

                // The whole collection is replaced rather than appended to, and the assignment is
                // made on the main thread because the view binds to Items.
                InvokeOnMainThread(() => Items = new MvxObservableCollection<FlatItem>(items));
                fetched = true;
            }) && fetched;

            Loading = false;
        }

        /// <summary>
        /// Exposed as a non-generic IMvxCommand, but the parameter the view passes must be a
        /// FlatItem.
        /// </summary>
        public IMvxCommand ClickItemCommand => _clickItemCommand ?? (_clickItemCommand = new MvxCommand<FlatItem>(OnClickItem));

        void OnClickItem(FlatItem item)
        {
            _selectAction?.Invoke(item.RecentFlat);
        }
    }
}
