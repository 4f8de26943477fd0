/*
 * Shows residential complexes near a location on a map drawn in a WebView. The view model's
 * ItemsCollection is bound to SearchResultItems, and that setter takes one of two paths. It either
 * rebuilds the whole HTML page with pins, the view model's coordinates and the search radius, or,
 * after the user picked a place by hand, it only runs a script that swaps the markers. A
 * JavaScript interface named doubleGis gives the page's scripts a way to reach the view model.
 * View creation also reports an analytics event, shows a one-time notice and calls
 * GPSSettingsService.TurnOnGps.
 */
using System;
using System.Linq;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using DorraVex.Core.Comparers;
using DorraVex.Core.Data.Entity.Map;
using DorraVex.Core.Helpers;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.LifeComplexNear;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Droid.Controls.WebView;
using DorraVex.Droid.Platform.Services;
using DorraVex.Droid.Views.Fragments.Abstractions;
using Xamarin.Essentials;

namespace DorraVex.Droid.Views.Fragments.LifeComplexesNear
{
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_menu_container, true, typeof(SideMenuFragment))]
	[Register(nameof(LCNearFragment))]
	public class LCNearFragment : BaseFragmentTitled<LCNearViewModel>
	{
		private FusedLocationProviderClient fusedLocationProviderClient;
		private ClusterManager clusterManager;
		private GenericEqualityComparer<LatLng> genericEqualityComparer;
		private bool hasClusters, hasMarkers;
		private MarkerOptions myPosition;

		private SupportMapFragment mapFragment;
		private ImageButton myLocationImageButton;
		private View objectInfoContainerView;
		private TextView developerNameTextView;
		private TextView lifeComplexNameTextView;
		private TextView areaNameTextView;
		private TextView deliveryDateTextView;
		private View loadingView;

		private WebView _webView;

		private MvxObservableCollection<MapSearchResultItemViewModel> searchResultItems;

		public MvxObservableCollection<MapSearchResultItemViewModel> SearchResultItems
		{
			get => searchResultItems;
			set
			{
				// The marker-only path needs both a previous collection, meaning a page was
				// already drawn, and ManualLocationSet. The flag is cleared afterwards so the next
				// collection reloads the full page.
				if (value != null && searchResultItems != null && ViewModel.ManualLocationSet)
				{
					var markers = DoubleGisHelper.UpdateMarkers(value.ToList(), false);
					_webView.EvaluateJavascript(markers, null);
					searchResultItems = value;
					ViewModel.ManualLocationSet = false;
				}
				else
				{
					searchResultItems = value;
					if (searchResultItems != null)
					{
						var drawResult = DoubleGisHelper.MapGLWithPinsAndUserLocation(
							searchResultItems.ToList(),
							new CoordinatesEntity()
							{
								Latitude = this.ViewModel.Latitude,
								Longitude = this.ViewModel.Longitude
							},
							ViewModel.SearchRadius,
							true
						);
						// Base64 keeps characters in the markup from being read as URL escapes by
						// LoadData.
						string base64String = Convert.ToBase64String(
							System.Text.Encoding.UTF8.GetBytes(drawResult)
						);
						_webView.LoadData(base64String, "text/html; charset=utf-8", "base64");
					}
				}
			}
		}

		public LCNearFragment()
			: base(Resource.Layout.fragment_lc_near)
		{
			HasSubtitleTextView = true;
			// Two points are equal when both latitude and longitude match; two null points compare
			// equal, but a null point and a non-null point do not.
			genericEqualityComparer = new GenericEqualityComparer<LatLng>((LatLng first, LatLng second) =>
			{
				return first?.Latitude == second?.Latitude && first?.Longitude == second?.Longitude;
			});
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			_webView = view.FindViewById<WebView>(Resource.Id.webView);
			_webView.Settings.JavaScriptEnabled = true;
			// The interface object carries this fragment's view model, so calls from the page's
			// scripts on the doubleGis object can act on it.
			_webView.AddJavascriptInterface(
				new DoubleGisJSInterface(Context) { ViewModel = ViewModel },
				"doubleGis"
			);

			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("tabbar_ShowResidentialNear");

			// The flag is stored only after the alert is shown, so the notice appears once and
			// stays hidden on later visits for as long as the stored preference remains.
			if (!Preferences.Get("IsLcNearUpdatedMsgShwon", false))
			{
				Mvx.IoCProvider
				.Resolve<Acr.UserDialogs.IUserDialogs>()
				.Alert("Раздел обновился! Вы можете пользоваться этим фильтром в любом месте карты, просто нажмите на любое интересующее вас местоположение");

				Preferences.Set("IsLcNearUpdatedMsgShwon", true);
			}
			GPSSettingsService.TurnOnGps();
		}

		protected override void DoBind()
		{
			base.DoBind();
			var bindingSet = this.CreateBindingSet<LCNearFragment, LCNearViewModel>();
			bindingSet.Bind(this).For(v => v.SearchResultItems).To(vm => vm.ItemsCollection);
			bindingSet.Apply();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

	}
}
