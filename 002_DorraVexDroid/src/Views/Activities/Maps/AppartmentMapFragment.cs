using System;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Webkit;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Helpers;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Maps;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Activities.Maps
{
	/// <summary>
	/// One apartment's pin on the 2GIS map page in a web view, as MapSearchResultActivity shows
	/// its pins. Registered for every host frame of the object page, which opens it, as the flat
	/// page does.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_home_frame, true, fragmentHostViewType: typeof(HomeFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_basket_frame, true, fragmentHostViewType: typeof(BasketFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_mortgage_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
	public class AppartmentMapFragment : BaseFragmentTitled<AppartmentMapViewModel>
	{
		public AppartmentMapFragment() : base(Resource.Layout.fragment_appartment_map)
		{
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			var webView = view.FindViewById<WebView>(Resource.Id.web_view);
			webView.Settings.JavaScriptEnabled = true;

			var html = DoubleGisHelper.MapGLWithPin(ViewModel.AppartmentLocation.Latitude, ViewModel.AppartmentLocation.Longitude, ViewModel.Label);
			// Passed as base64, as MapSearchResultActivity passes its page, so that '#' or '%' in
			// the markup are not read as URL syntax.
			var data = Convert.ToBase64String(Encoding.UTF8.GetBytes(html));
			webView.LoadData(data, "text/html; charset=utf-8", "base64");
		}
	}
}
