/*
 * Lists an object's documents in one recycler. After the base view setup, the list gets a bindable
 * adapter over the fragment's binding context and a selector that draws each DocumentItemViewModel
 * with DocumentItemViewHolder in item_document. The five presentation attributes let it open in
 * whichever frame of the main screen hosts the caller: home, basket, side menu, cabinet or
 * mortgage.
 */
using Android.OS;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Object;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Object.Documents
{
    /// <summary>
    /// The object's document tree: folders expand in place, files open. Registered for the same
    /// host frames as the document it opens.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.basket_content_frame, true, fragmentHostViewType: typeof(BasketFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_content_frame, true, fragmentHostViewType: typeof(HomeFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinet_content_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgage_content_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
    public class DocumentsFragment : BaseFragmentTitled<DocumentsViewModel>
    {
        /// <summary>
        /// The layout must contain the recyclerView id that is looked up below.
        /// </summary>
        public DocumentsFragment() : base(Resource.Layout.fragment_documents)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            // FindViewById gives null when the layout has no view with this id, and the next line
            // would then throw.
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // The cast throws if BindingContext is not an Android binding context.
            recyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
            recyclerView.ItemTemplateSelector = new TemplateSelector()
                .AddElement<DocumentItemViewModel, DocumentItemViewHolder>(Resource.Layout.item_document);
        }
    }
}
