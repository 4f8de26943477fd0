/*
 * Shows a searchable list of selectable feed items for any SelectableFeedViewModel subclass.
 * DoOnCreate finds the search field, search card, recycler and show button in the shared layout.
 * It then sets up the recycler with a bindable adapter, a vertical layout and the subclass's
 * template selector. DoBind ties those views to the view model's query, items, selection and close
 * commands, so subclasses only have to supply GetTemplateSelector.
 */
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Converters;
using DorraVex.Droid.Views.Activities.Abstractions;

namespace DorraVex.Droid.Views.Activities.Base
{
    public abstract class BaseSelectableListActivity<TPageVM, TFeedItem> : BaseActivityTitled<TPageVM>
        where TFeedItem : SelectableFeedItemViewModel
        where TPageVM : SelectableFeedViewModel<TFeedItem>
    {
        /// <summary>
        /// Assigned in DoOnCreate and used by every binding in DoBind, so they must be found before
        /// binding runs, or Bind receives null targets.
        /// </summary>
        protected CardView searchCardView;
        protected EditText searchEditText;
        protected MvvmCross.DroidX.RecyclerView.MvxRecyclerView recyclerView;
        protected AppCompatButton showButton;

        public BaseSelectableListActivity() : base(Resource.Layout.activity_base_select_list)
        {
        }

        protected override void DoOnCreate(Bundle? bundle)
        {
            base.DoOnCreate(bundle);

            searchEditText = FindViewById<EditText>(Resource.Id.search_et);
            recyclerView = FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.rv);
            showButton = FindViewById<AppCompatButton>(Resource.Id.show_offers_button);
            searchCardView = FindViewById<CardView>(Resource.Id.search_iv);

            // The adapter is given the activity's own binding context, so item views bind within
            // the same context as the page.
            recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
            recyclerView.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            recyclerView.ItemTemplateSelector = GetTemplateSelector();
        }

        /// <summary>
        /// Called once from DoOnCreate to choose the item layout for each feed item in the
        /// recycler.
        /// </summary>
        protected abstract TemplateSelector GetTemplateSelector();

        protected override void DoBind()
        {
            base.DoBind();

            // The view model type is the base SelectableFeedViewModel, so this one set of bindings
            // serves every TPageVM without a subclass repeating it.
            var set = this.CreateBindingSet<BaseSelectableListActivity<TPageVM, TFeedItem>, SelectableFeedViewModel<TFeedItem>>();
            set.Bind(searchEditText).For(v => v.Text).To(vm => vm.Query);
            set.Bind(searchEditText).For(v => v.Hint).To(vm => vm.QueryPlaceHolder);
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.ItemsCollection);
            set.Bind(recyclerView).For(v => v.ItemClick).To(vm => vm.SelectCommand);
            set.Bind(showButton).For(v => v.Text).To(vm => vm.ShowResultsButtonTitle);
            set.Bind(showButton).For(v => v.BindClick()).To(vm => vm.CloseWithSelectedDataCommand);
            // Two view model flags, IsSingleItemSelectable and IsSearchAvailable, drive the
            // visibility of the show button and the search card through the two converters.
            set.Bind(showButton).For(v => v.Visibility).To(vm => vm.IsSingleItemSelectable).WithConversion(BoolToGoneInvertedConverter.Instance);
            set.Bind(searchCardView).For(v => v.Visibility).To(vm => vm.IsSearchAvailable).WithConversion(BoolToGoneConverter.Instance);
            set.Apply();
        }
    }
}
