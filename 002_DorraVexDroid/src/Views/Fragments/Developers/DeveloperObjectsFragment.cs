/*
 * Lists DevelopersObjectsViewModel items in the recycler view of the
 * fragment_developer_objects_list layout.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Developers;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.Developers
{
	public class DeveloperObjectsFragment : BaseFragment<DevelopersObjectsViewModel>
    {
        public DeveloperObjectsFragment() : base(Resource.Layout.fragment_developer_objects_list)
        {
        }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);

            // Set after base.DoOnViewCreated. The RefreshAdapter receives the fragment's binding
            // context and its view model, and it replaces any adapter the recycler view was
            // created with.
            view.FindViewById<MvxRecyclerView>(Resource.Id.fragment_developer_objects_list_recycler_view).Adapter = new RefreshAdapter(BindingContext, ViewModel);
        }
    }
}
