/*
 * Shows the personal commission screen and lets the user pick a date. A date dialog is built once
 * each time the view is created and opens whenever the date container is tapped. The chosen date
 * is passed to the view model's ChangeDateCommand.
 */
using Android.App;
using Android.OS;
using Android.Views;

using MvvmCross.Platforms.Android.Presenters.Attributes;

using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Commission;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

using System;

namespace DorraVex.Droid.Views.Fragments.Commission
{
	/// <summary>
	/// There is one presentation per host tab container, so the screen can open inside any of these
	/// five hosts; each one adds it to the back stack.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_basket_container, true, typeof(BasketFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_home_container, true, typeof(HomeFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_user_container, true, typeof(CabinetFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_mortgage_container, true, typeof(MortgageMainFragment))]
	public class CommissionPersonalFragment : BaseFragmentTitled<CommissionPersonalViewModel>
	{
		public CommissionPersonalFragment()
			: base(Resource.Layout.fragment_comission_personal)
		{ }

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			// DatePickerDialog months are zero-based, hence Month - 1: in March, Month is 3 and
			// the dialog gets 2, so it opens on today's date.
			var dateDialog = new DatePickerDialog(Context, Resource.Style.NIGAP_StyledDatePickerDialog, SetDate, DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day);

			view.FindViewById(Resource.Id.dateInnerContainer).Click += (s, e) =>
			{
				dateDialog.Show();
			};
		}

		private void SetDate(object sender, DatePickerDialog.DateSetEventArgs e)
			=> ViewModel.ChangeDateCommand.Execute(e.Date);
	}
}
