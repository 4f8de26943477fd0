/*
 * Shows InteractionListViewModel, with a title, in the fragment_interaction_list layout. It is
 * presented into content_frame when the side-menu fragment hosts it and is added to the back
 * stack; the class adds no code beyond passing its layout id.
 */
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Interaction;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Fragments.Interaction
{
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
	[Register("InteractionFragment")]
    public class InteractionFragment : BaseFragmentTitled<InteractionListViewModel>
	{
		public InteractionFragment() : base(Resource.Layout.fragment_interaction_list)
		{
		}
	}
}
