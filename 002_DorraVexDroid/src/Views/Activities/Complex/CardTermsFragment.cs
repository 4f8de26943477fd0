using Android.OS;
using Android.Views;
using Android.Webkit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Extensions;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;

namespace DorraVex.Droid.Views.Activities.Complex
{
	/// <summary>
	/// The purchase terms of a flat or a building, the page at the view model's Url. Opened from the
	/// object and flat pages, so it is registered for every host frame of the object page.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_home_frame, true, fragmentHostViewType: typeof(HomeFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_cabinet_frame, true, fragmentHostViewType: typeof(CabinetFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_basket_frame, true, fragmentHostViewType: typeof(BasketFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_mortgage_frame, true, fragmentHostViewType: typeof(MortgageMainFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_global_frame, true, fragmentHostViewType: typeof(SideMenuFragment))]
	public class CardTermsFragment : BaseFragmentTitled<CardTermsViewModel>
	{
		private WebView _webView;

		public CardTermsFragment() : base(Resource.Layout.fragment_card_terms)
		{
		}

		/// <summary>
		/// Write-only binding target, as on WebPresentationFragment; null or empty values are
		/// ignored.
		/// </summary>
		public string Url
		{
			set
			{
				if (value.IsNullOrEmpty())
					return;

				_webView.LoadUrl(value);
			}
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);

			_webView = view.FindViewById<WebView>(Resource.Id.web_view);
			_webView.Settings.JavaScriptEnabled = true;
		}

		protected override void DoBind()
		{
			base.DoBind();

			var set = this.CreateBindingSet<CardTermsFragment, CardTermsViewModel>();
			set.Bind(this).For(nameof(Url)).To(vm => vm.Url);
			set.Apply();
		}
	}
}
