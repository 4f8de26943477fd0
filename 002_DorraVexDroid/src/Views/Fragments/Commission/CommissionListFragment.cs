/*
 * Displays the commission list screen and sends what the user types in its SearchView to the view
 * model. On each text change or submit, the query is copied into SearchText before SearchCommand
 * runs, so the command sees the new text.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using MvvmCross.Platforms.Android.Presenters.Attributes;

using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Comission;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;

namespace DorraVex.Droid.Views.Fragments.Commission
{
	/// <summary>
	/// Shown inside the user container of the main screen, with CabinetFragment as host, and added
	/// to the back stack.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_user_container, true, typeof(CabinetFragment))]
	public class CommissionListFragment : BaseFragmentTitled<CommissionListViewModel>, SearchView.IOnQueryTextListener
	{
		public CommissionListFragment()
			: base(Resource.Layout.fragment_comission_list)
		{ }

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			view.FindViewById<SearchView>(Resource.Id.searchView)?
				.SetOnQueryTextListener(this);
		}

		public bool OnQueryTextChange(string newText)
		{
			if (ViewModel is null)
				return true;

			ViewModel.SearchText = newText;
			ViewModel.SearchCommand?.Execute();

			return true;
		}

		public bool OnQueryTextSubmit(string query)
		{
			if (ViewModel is null)
				return false;

			ViewModel.SearchText = query;
			ViewModel.SearchCommand?.Execute();

			// Returning false on submit leaves the SearchView free to run its own default submit
			// handling.
			return false;
		}
	}
}
