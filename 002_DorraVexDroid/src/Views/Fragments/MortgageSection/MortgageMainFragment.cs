/*
 * Root of the mortgage section, shown as a page of the view pager in the main screen's activity
 * and titled with its type name. The FAQ and memos screens name it as their host.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.MortgageSection;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.MortgageSection
{
	[MvxViewPagerFragmentPresentation
	(
		ViewPagerResourceId = Resource.Id.viewpager,
		ActivityHostViewModelType = typeof(MainViewModel),
		Title = nameof(MortgageMainFragment)
	)]
	[Register(nameof(MortgageMainFragment))]
	public class MortgageMainFragment : BaseFragmentTitled<MortgageMainViewModel>
	{
		public MortgageMainFragment() : base(Resource.Layout.fragment_mortgage_main)
			=> IsTab = true;
	}
}
