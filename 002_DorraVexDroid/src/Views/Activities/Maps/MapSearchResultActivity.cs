/*
 * Shows search results as pins on a map rendered inside a WebView. When a non-empty item
 * collection is bound, DoubleGisHelper builds HTML from the items and the SVG collection, and that
 * HTML is loaded base64-encoded. A JavaScript bridge registered as "doubleGis" gives the page
 * access to the view model. DoBind ties the ready button, the toolbar title and both collections
 * to the view model. A second path works on a GoogleMap: it clusters items below zoom 12 and draws
 * one tagged marker per item above it. The hasClusters and hasMarkers flags record which set is on
 * the map, so each switch redraws only once. Pausing cancels the view model's token source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Maps.Utils.Clustering;
using Android.Gms.Maps.Utils.Clustering.View;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using DorraVex.Core.Comparers;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Search;
using DorraVex.Droid.Controls.WebView;
using DorraVex.Droid.Platform.Listeners;
using DorraVex.Droid.Utils;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.MortgageSection;
using Fragment = AndroidX.Fragment.App.Fragment;
using String = System.String;
using View = Android.Views.View;

namespace DorraVex.Droid.Views.Activities.Maps
{
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.home_content_frame, true,
		fragmentHostViewType: typeof(HomeFragment))]
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.content_frame, true,
		fragmentHostViewType: typeof(SideMenuFragment))]
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.mortgage_content_frame, true,
		fragmentHostViewType: typeof(MortgageMainFragment))]
	public class MapSearchResultActivity : BaseFragmentTitled<MapSearchResultViewModel>, IOnMapReadyCallback
	{
		/// <summary>
		/// Set true by UpdateClustersOnMap and false by UpdateMarkers, so at most one of the two
		/// flags is true.
		/// </summary>
		private bool hasClusters;
		private bool hasMarkers;
		/// <summary>
		/// Kept after the user's location is found so that each redraw can add the location marker
		/// back after GoogleMap.Clear.
		/// </summary>
		private MarkerOptions myPosition;
		private GoogleMap googleMap;
		private SupportMapFragment mapFragment;
		private ImageButton myLocationImageButton;
		private View objectInfoContainerView;
		private TextView developerNameTextView;
		private TextView lifeComplexNameTextView;
		private TextView areaNameTextView;
		private TextView deliveryDateTextView;
		private View loadingView;
		private WebView _webView;
		private Button readyButton;

		public MvxObservableCollection<SvgEntity> SvgCollection { get; set; }

		private MvxObservableCollection<MapSearchResultItemViewModel> searchResultItems;

		public MvxObservableCollection<MapSearchResultItemViewModel> SearchResultItems
		{
			get => searchResultItems;
			// The setter reads SvgCollection, so that collection must be non-null whenever
			// non-empty items are assigned.
			set
			{
				searchResultItems = value;
				// A null or empty collection stores the value but leaves the page that is already
				// loaded unchanged.
				if (searchResultItems?.Any() == true)
				{
					var html = DoubleGisHelper.MapGLWithPins(searchResultItems.ToList(), SvgCollection.ToList(), true);
					// Base64 encoding lets LoadData take the HTML as-is, with no percent-escaping
					// of characters such as '#' or '%'.
					var data = Convert.ToBase64String(Encoding.UTF8.GetBytes(html));
					_webView.LoadData(data, "text/html; charset=utf-8", "base64");
				}
			}
		}

		private FusedLocationProviderClient fusedLocationProviderClient;
		private ClusterManager clusterManager;
		private GenericEqualityComparer<LatLng> genericEqualityComparer;

		public MapSearchResultActivity() : base(Resource.Layout.web_view_page_layout)
		{
			// Two points are equal only when latitude and longitude match exactly. Because of the
			// null-conditionals, two null points also compare equal.
			genericEqualityComparer = new GenericEqualityComparer<LatLng>((first, second) =>
				first?.Latitude == second?.Latitude && first?.Longitude == second?.Longitude);
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);
			readyButton = view.FindViewById<Button>(Resource.Id.ready_button);
			_webView = view.FindViewById<WebView>(Resource.Id.web_view);
			// The generated map page relies on script, and the bridge object is reachable from
			// page script under the name "doubleGis".
			_webView.Settings.JavaScriptEnabled = true;
			_webView.AddJavascriptInterface(new DoubleGisJSInterface(Context)
			{
				ViewModel = ViewModel
			}, "doubleGis");
		}
		
		protected override void DoBind()
		{
			base.DoBind();
			var bindingSet = this.CreateBindingSet<MapSearchResultActivity, MapSearchResultViewModel>();
			
			bindingSet.Bind(readyButton)
				.For(v => v.Text)
				.To(vm => vm.ButtonTitle);
			
			// The ready button is visible only while the view model's MainScreen is true.
			bindingSet.Bind(readyButton)
				.For(v => v.BindVisible())
				.To(vm => vm.MainScreen);
			
			bindingSet.Bind(readyButton)
				.For(v => v.BindClick())
				.To(vm => vm.ShowResultCommand);
			
			// Binding to this property runs the setter above, so each new items collection reloads
			// the WebView.
			bindingSet.Bind(this)
				.For(v => v.SearchResultItems)
				.To(vm => vm.ItemsCollection);

			bindingSet.Bind(this)
				.For(v => v.SvgCollection)
				.To(vm => vm.SvgCollection);
			
			bindingSet.Bind(Toolbar)
				.For(v => v.Title)
				.To(vm => vm.TotalSearchResultCountFormattedString);

			bindingSet.Apply();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The close command is started but not awaited, and the item still passes on to the
			// base handler.
			if (item.ItemId == Resource.Id.home)
			{
				ViewModel?.CloseCommand?.ExecuteAsync();
			}

			return base.OnOptionsItemSelected(item);
		}
		
		public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			//Check the permission is granted
			var isGranted = grantResults.All(result => result == Android.Content.PM.Permission.Granted);
			// Request code 0 matches the request made in MyLocationButtonClickedAsync, which is
			// retried once every permission is granted.
			if (requestCode == 0 && isGranted)
				await MyLocationButtonClickedAsync(myLocationImageButton);
		}

		public void OnMapReady(GoogleMap googleMap)
		{
			this.googleMap = googleMap;
			// The camera first centres on MapUtils.GetLatLng at zoom 15.
			var npUpdate = CameraUpdateFactory.NewLatLngZoom(MapUtils.GetLatLng(), 15f);
			this.googleMap.MoveCamera(npUpdate);

			clusterManager = new ClusterManager(Context, googleMap);
			clusterManager.SetAnimation(true);
			var markeIconBitmap = GetMarkerBitmap(Resource.Drawable.icon_map_pin_blue);
			clusterManager.Renderer = new MarkerIconRendered(Context, googleMap, clusterManager, markeIconBitmap);

			// Zoom changes drive CamaraChanged, while the cluster manager as idle listener
			// recomputes clusters once the camera stops.
			googleMap.SetOnCameraChangeListener(new OnCameraChangeListener(CamaraChanged));
			googleMap.SetOnCameraIdleListener(clusterManager);
			
			// Tapping a single clustered item runs the view model's select command.
			clusterManager.SetOnClusterItemClickListener(new OnClusterItemClickListener(ViewModel.SelectItemCommand));
		}

		private void MoveCameraIfNeed()
		{
			if (!searchResultItems.Any())
			{
				return;
			}

			var list = new List<LatLng>();
			var builder = new LatLngBounds.Builder();
			foreach (var item in searchResultItems)
			{
				var latLng = new LatLng(item.Latitude, item.Longitude);
				list.Add(latLng);
				builder.Include(latLng);
			}
			
			if (list.Distinct(genericEqualityComparer).ToList().Count == 1)
			{
	            // All points are the same
				googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(list.First(), 15f));
			}
			else
			{
				googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(builder.Build(), 70));
			}
		}

		/// <summary>
		/// Below zoom 12 the map shows clusters, and above 12 it shows individual markers. At
		/// exactly 12 nothing changes. For example, zoom 11 draws clusters, zoom 13 switches to
		/// markers, and zoom 14 does nothing because hasMarkers is already true.
		/// </summary>
		private void CamaraChanged(CameraPosition position)
		{
			if (!searchResultItems.Any())
			{
				return;
			}

			if (position.Zoom < 12f && !hasClusters)
			{
				UpdateClustersOnMap();
			}
			else if (position.Zoom > 12f && !hasMarkers)
			{
				UpdateMarkers();
			}
		}

		private async Task MyLocationButtonClickedAsync(View view)
		{
			// Without fine location permission, a request is made with code 0 and the method ends
			// here. OnRequestPermissionsResult calls it again after the permission is granted.
			if (ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
			{
				ActivityCompat.RequestPermissions(Activity, new[] { Android.Manifest.Permission.AccessFineLocation }, 0);
				return;
			}

			var location = await fusedLocationProviderClient.GetLastLocationAsync();
			// A known last location gets a blue location marker and a zoom-15 camera. It is also
			// stored in myPosition so later redraws keep it.
			if (location.IsNotNull())
			{
				var lat = location.Latitude;
				var lng = location.Longitude;
				var latLng = new LatLng(lat, lng);
				myPosition = new MarkerOptions();
				myPosition.SetPosition(latLng);
				var bitmap = GetMarkerBitmap(Resource.Drawable.icon_location_blue);
				myPosition.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmap));
				googleMap.AddMarker(myPosition);
				googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 15f));
			}
			else
			{
				var locationManager = LocationManager.FromContext(Context);
				var alert = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
				// With no last location and the GPS provider off, a dialog offers to open the
				// location settings. If GPS is on, nothing is shown.
				if (!alert)
				{
					new Android.App.AlertDialog.Builder(Context)
						.SetMessage(AppStrings.GpsDisabletMessage)
						.SetPositiveButton(AppStrings.TurnOn,
							(o, e) => { NavigateToLocationSettings(); }).Show();
				}
			}
		}
		
		private void NavigateToLocationSettings()
		{
			var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
			// NewTask is added to the intent before the settings screen is started.
			intent.AddFlags(ActivityFlags.NewTask);
			StartActivity(intent);
		}
		
		Bitmap GetMarkerBitmap(int resourceId)
		{
			Drawable drawable = ContextCompat.GetDrawable(Context, resourceId);
			// Below API 21 the drawable is wrapped and mutated, so any change to it does not alter
			// the shared drawable state.
			if ((int)Android.OS.Build.VERSION.SdkInt < 21)
			{
				drawable = DrawableCompat.Wrap(drawable).Mutate();
			}

			// The bitmap takes the drawable's intrinsic size, and ARGB_8888 keeps the pin's
			// transparency.
			var result = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
			var canvas = new Canvas(result);
			drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
			drawable.Draw(canvas);

			return result;
		}
		
		private void UpdateClustersOnMap()
		{
			try
			{
				// With no map yet, the method returns without touching the flags, so the next
				// zoom-out below 12 tries again.
				if (googleMap == null)
				{
					return;
				}
				
				// Marker taps go to the cluster manager while clusters are shown, replacing the
				// per-marker listener set by UpdateMarkers.
				googleMap.SetOnMarkerClickListener(clusterManager);
				// Clear removes every marker, including the user's location marker, which is why
				// that marker is added back right after.
				googleMap.Clear();
				clusterManager.ClearItems();
				
				if (myPosition.IsNotNull())
				{
					googleMap.AddMarker(myPosition);
				}

				foreach (var pin in searchResultItems)
				{
					var customMarker = new CustomClusterMarker(pin);
					clusterManager.AddItem(customMarker);
				}

				hasClusters = true;
				hasMarkers = false;
			}
			catch (Exception e)
			{
				// On failure the exception is only written to the console, and the flags keep
				// their earlier values.
				Console.WriteLine(e);
			}
		}
		
		private bool MarkerClicked(Marker marker)
		{
			// The tag holds the ObjectId set in UpdateMarkers.
			var id = marker.Tag?.ToString();
			var item = searchResultItems.FirstOrDefault(vm => vm.ObjectId == id);
			if (item.IsNull())
			{
				// Returning false for an unknown tag lets the map apply its default marker tap
				// behaviour.
				return false;
			}
			
			ViewModel?.SelectItemCommand?.Execute(item);
			
			// Returning true marks the tap as handled after the item is selected.
			return true;
		}
		
		private void UpdateMarkers()
		{
			// The flags are set before drawing, so a camera change during the redraw does not
			// start another one.
			hasClusters = false;
			hasMarkers = true;
			googleMap.SetOnMarkerClickListener(new OnMarkerClickListener(MarkerClicked));
			googleMap.Clear();
			clusterManager.ClearItems();

			if (myPosition.IsNotNull())
			{
				googleMap.AddMarker(myPosition);
			}

			foreach (var item in searchResultItems)
			{
				var marker = new MarkerOptions();
				marker.SetPosition(new LatLng(item.Latitude, item.Longitude));
				// A new bitmap is rendered for each item rather than shared between markers.
				var bitmap = GetMarkerBitmap(Resource.Drawable.icon_map_pin_blue);
				marker.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmap));
				var addedMarker = googleMap.AddMarker(marker);
				// Tagging each marker with the item's ObjectId lets MarkerClicked find the item
				// again.
				addedMarker.Tag = item.ObjectId;
			}
		}

		public override void OnPause()
		{
			base.OnPause();
			// Cancelling here stops view model work tied to this token source whenever the screen
			// pauses; ViewModel must be non-null.
			ViewModel.CancellationTokenSource.Cancel();
		}
	}
}
