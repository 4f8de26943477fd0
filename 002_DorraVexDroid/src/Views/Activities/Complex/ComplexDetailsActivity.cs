/*
 * Shows the details of a single listing (flat, parking place, storage or other unit) as an
 * MvvmCross fragment bound to ComplexDetailsViewModel. DoOnViewCreated looks up the views, sets up
 * the recycler layouts, the image pager and the click handlers. It then calls LocalizeViews to set
 * the label texts and HideViews to show or hide rows. Both read PropertyType and
 * PropertyBuildingType, so the view model must already be set when the view is created. DoBind
 * connects the value texts, commands and some visibilities to the view model. The terms panel and
 * the date-keys expander keep their open or closed state in local fields, and pager scrolling
 * writes the current image index back to the view model.
 */
using System;
using Android.Animation;
using Android.Flexbox;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Converters;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Controls.BindablePager;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Views.Activities.Cabinet;
using DorraVex.Droid.Views.Fragments;
using DorraVex.Droid.Views.Fragments.Abstractions;
using DorraVex.Droid.Views.Fragments.Interaction;
using DorraVex.Droid.Views.Fragments.MortgageSection;
using System.Linq;
using MvvmCross.DroidX.RecyclerView;
using DorraVex.Core.Resources;
using View = Android.Views.View;

namespace DorraVex.Droid.Views.Activities.Complex
{
	/// <summary>
	/// Each attribute lets MvvmCross show this fragment in a different container inside
	/// MainViewModel's activity, matched by the host fragment type that owns that container. The
	/// true argument adds the transaction to the back stack.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.containerFrameLayout, true, FragmentHostViewType = typeof(BasketFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mainFrameLayout, true, FragmentHostViewType = typeof(HomeFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.sideMenuFrameLayout, true, FragmentHostViewType = typeof(SideMenuFragment))]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.cabinetFrameLayout, true, FragmentHostViewType = typeof(CabinetFragment))]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mortgageCalculatorFrameLayout, true, FragmentHostViewType = typeof(MortgageMainFragment))]
	public class ComplexDetailsActivity : BaseFragmentTitled<ComplexDetailsViewModel>
	{
		/// <summary>
		/// Views of the collapsible terms panel: the tappable header, the container whose height is
		/// animated, the arrow that shows while the panel is closed, and the three rows that open
		/// the buy, deal and booking terms.
		/// </summary>
		View termsContainerView;
		LinearLayout termsAnimatedContainerView;
		View termsArrowView;
		View buyTermsContainerView;
		View dealTermsContainerView;
		View bookingTermsContainerView;

		/// <summary>
		/// Fields named "...Static..." hold fixed labels that LocalizeViews fills. Their partners
		/// without "Static" show values that DoBind binds from the view model.
		/// </summary>
		TextView complexNameTextView;
		TextView complexInfoTextView;
		TextView buyDealBookingTermsTextView;
		TextView buyTermsTextView;
		TextView dealTermsTextView;
		TextView bookingTermsTextView;
		TextView buildingStaticTextView;
		TextView apartmentStaticNumberTextView;
		TextView sectionStaticTextView;
		TextView floorStaticTextView;
		TextView buildingTextView;
		TextView apartmentNumberTextView;
		TextView sectionTextView;
		TextView floorTextView;
		TextView priceStaticTextView;
		TextView basePriceStaticTextView;
		TextView districtStaticTextView;
		TextView metroStaticTextView;
		TextView addressStaticTextView;
		TextView districtTextView;
		TextView metroTextView;
		TextView addressTextView;
		TextView priceTextView;
		TextView basePriceTextView;
		TextView allAreaStaticTextView;
		TextView livingAreaStaticTextView;
		TextView kitchenAreaStaticTextView;
		TextView hallwayAreaStaticTextView;
		TextView ceilingHeightStaticTextView;
		TextView allAreaTextView;
		TextView livingAreaTextView;
		TextView kitchenAreaTextView;
		TextView hallwayAreaTextView;
		TextView ceilingHeightTextView;
		TextView balconyTypeStaticTextView;
		TextView finishStaticTextView;
		TextView finishAdditionalOrderStaticTextView;
		TextView axisStaticTextView;
		TextView balconyTypeTextView;
		TextView finishTextView;
		TextView finishAdditionalOrderTextView;
		ImageView finishAdditionalOrderArrowImageView;
		TextView axisTextView;
		ImageButton cartButton;
		ImageButton compareButton;
		AppCompatButton actionButton;
		TextView statusTextView;
		View statusIndicatorView;
		ImageButton shareButton;
		LinearLayout parkingParamsLayout;
		TextView parkingTypeTitle;
		TextView parkinhTypeText;
		TextView carliftTitle;
		TextView carliftText;
		LinearLayout areaLivingLayout;
		LinearLayout areaKitchenLayout;
		LinearLayout areaHallLayout;
		LinearLayout ceilingHeightLayout;
		LinearLayout balconyLayout;
		LinearLayout finishingLayout;
		LinearLayout finishAdditionalOrderLayout;
		LinearLayout axisLayout;
		LinearLayout commissionLayout;

		/// <summary>
		/// State and views of the date-keys section; dateKeysExpanded is toggled only by
		/// dateKeysExpandImageClick and starts as false (collapsed).
		/// </summary>
		TextView dateKeysHeader;
		bool dateKeysExpanded;
		LinearLayout dateKeysExpander;
		TextView dateKeysExpandText;
		ImageView dateKeysExpandImage;
		LinearLayout dateKeysLayout;

		/// <summary>
		/// The mortgage container opens the calculator through a bound command, and its filter list
		/// uses a wrapping flexbox layout set in DoOnViewCreated.
		/// </summary>
		ViewGroup mortgageCalculatorContainer;
		TextView mortgageCalculatorTextView;
		MvxRecyclerView mortgageFiltersRecycler;

		TextView advantagesHeader;
		MvxRecyclerView advantagesRecycler;
		/// <summary>
		/// Kept as a field so that AdvantagesFlatSetter can change its span count and orientation
		/// after creation.
		/// </summary>
		StaggeredGridLayoutManager advantagesRecyclerLayoutManager;

        MvxRecyclerView finishingRecycler;

		/// <summary>
		/// Passes the layout resource to the base class, which inflates it before DoOnViewCreated
		/// runs.
		/// </summary>
		public ComplexDetailsActivity() : base(Resource.Layout.fragment_complex_details)
		{
		}

		/// <summary>
		/// True while the terms panel is expanded; ShowTermsContainerAnimated flips it and chooses
		/// the animation direction from it.
		/// </summary>
		bool _termsContainerOpen;
		int _advantagesFlatSetter;
		/// <summary>
		/// Bound from AdvantageItems through ObservableCollectionToIntCounterConverter, and
		/// switches the advantages layout by that number. For example, 4 gives a vertical grid with
		/// two columns, while 3 or less gives a single horizontal row. It needs
		/// advantagesRecyclerLayoutManager to exist, and DoOnViewCreated creates it.
		/// </summary>
		public int AdvantagesFlatSetter
		{
            get => _advantagesFlatSetter;
            set
			{
				_advantagesFlatSetter = value;
				if (_advantagesFlatSetter > 3)
				{
					advantagesRecyclerLayoutManager.SpanCount = 2;
					advantagesRecyclerLayoutManager.Orientation = LinearLayoutManager.Vertical;
				}
				else
				{
					advantagesRecyclerLayoutManager.SpanCount = 1;
					advantagesRecyclerLayoutManager.Orientation = LinearLayoutManager.Horizontal;
				}
			}
		}

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
            base.DoOnViewCreated(view, savedInstanceState);

            // Plain view lookups. Any id missing from fragment_complex_details leaves the field
            // null, and the later LocalizeViews or HideViews call that touches it would then
            // throw.
            cartButton = view.FindViewById<ImageButton>(Resource.Id.cartButton);
            compareButton = view.FindViewById<ImageButton>(Resource.Id.compareButton);
            districtStaticTextView = view.FindViewById<TextView>(Resource.Id.districtStaticTextView);
            metroStaticTextView = view.FindViewById<TextView>(Resource.Id.metroStaticTextView);
            addressStaticTextView = view.FindViewById<TextView>(Resource.Id.addressStaticTextView);
            districtTextView = view.FindViewById<TextView>(Resource.Id.districtTextView);
            metroTextView = view.FindViewById<TextView>(Resource.Id.metroTextView);
            addressTextView = view.FindViewById<TextView>(Resource.Id.addressTextView);
            buyTermsTextView = view.FindViewById<TextView>(Resource.Id.buyTermsTextView);
            buildingStaticTextView = view.FindViewById<TextView>(Resource.Id.buildingStaticTextView);
            apartmentStaticNumberTextView = view.FindViewById<TextView>(Resource.Id.apartmentStaticNumberTextView);
            sectionStaticTextView = view.FindViewById<TextView>(Resource.Id.sectionStaticTextView);
            floorStaticTextView = view.FindViewById<TextView>(Resource.Id.floorStaticTextView);
            buildingTextView = view.FindViewById<TextView>(Resource.Id.buildingTextView);
            apartmentNumberTextView = view.FindViewById<TextView>(Resource.Id.apartmentNumberTextView);
            sectionTextView = view.FindViewById<TextView>(Resource.Id.sectionTextView);
            floorTextView = view.FindViewById<TextView>(Resource.Id.floorTextView);
            priceStaticTextView = view.FindViewById<TextView>(Resource.Id.priceStaticTextView);
            basePriceStaticTextView = view.FindViewById<TextView>(Resource.Id.basePriceStaticTextView);
            priceTextView = view.FindViewById<TextView>(Resource.Id.priceTextView);
            basePriceTextView = view.FindViewById<TextView>(Resource.Id.basePriceTextView);
            allAreaStaticTextView = view.FindViewById<TextView>(Resource.Id.allAreaStaticTextView);
            livingAreaStaticTextView = view.FindViewById<TextView>(Resource.Id.livingAreaStaticTextView);
            kitchenAreaStaticTextView = view.FindViewById<TextView>(Resource.Id.kitchenAreaStaticTextView);
            hallwayAreaStaticTextView = view.FindViewById<TextView>(Resource.Id.hallwayAreaStaticTextView);
            ceilingHeightStaticTextView = view.FindViewById<TextView>(Resource.Id.ceilingHeightStaticTextView);
            allAreaTextView = view.FindViewById<TextView>(Resource.Id.allAreaTextView);
            livingAreaTextView = view.FindViewById<TextView>(Resource.Id.livingAreaTextView);
            kitchenAreaTextView = view.FindViewById<TextView>(Resource.Id.kitchenAreaTextView);
            hallwayAreaTextView = view.FindViewById<TextView>(Resource.Id.hallwayAreaTextView);
            ceilingHeightTextView = view.FindViewById<TextView>(Resource.Id.ceilingHeightTextView);
            balconyTypeStaticTextView = view.FindViewById<TextView>(Resource.Id.balconyTypeStaticTextView);
            finishStaticTextView = view.FindViewById<TextView>(Resource.Id.finishStaticTextView);
            finishAdditionalOrderStaticTextView = view.FindViewById<TextView>(Resource.Id.finishAdditionalOrderStaticTextView);
            axisStaticTextView = view.FindViewById<TextView>(Resource.Id.axisStaticTextView);
            balconyTypeTextView = view.FindViewById<TextView>(Resource.Id.balconyTypeTextView);
            finishTextView = view.FindViewById<TextView>(Resource.Id.finishTextView);
            finishAdditionalOrderTextView = view.FindViewById<TextView>(Resource.Id.finishAdditionalOrderTextView);
            finishAdditionalOrderArrowImageView = view.FindViewById<ImageView>(Resource.Id.finishAdditionalOrderArrowImageView);
            axisTextView = view.FindViewById<TextView>(Resource.Id.axisTextView);
            commissionLayout = view.FindViewById<LinearLayout>(Resource.Id.commissionLayout);
            mortgageCalculatorContainer = view.FindViewById<ViewGroup>(Resource.Id.mortgageCalculatorContainer);
            mortgageCalculatorTextView = view.FindViewById<TextView>(Resource.Id.mortgageCalculatorTextView);
            actionButton = view.FindViewById<AppCompatButton>(Resource.Id.actionButton);
            statusTextView = view.FindViewById<TextView>(Resource.Id.statusTextView);
            statusIndicatorView = view.FindViewById<View>(Resource.Id.statusIndicatorView);
            shareButton = view.FindViewById<ImageButton>(Resource.Id.shareButton);
            parkingParamsLayout = view.FindViewById<LinearLayout>(Resource.Id.parkingParamsLayout);
            parkingTypeTitle = view.FindViewById<TextView>(Resource.Id.parkingTypeTitle);
            parkinhTypeText = view.FindViewById<TextView>(Resource.Id.parkingTypeText);
            carliftTitle = view.FindViewById<TextView>(Resource.Id.carLiftTitle);
            carliftText = view.FindViewById<TextView>(Resource.Id.carLiftText);
            areaLivingLayout = view.FindViewById<LinearLayout>(Resource.Id.areaLivingLayout);
            areaKitchenLayout = view.FindViewById<LinearLayout>(Resource.Id.areaKitchenLayout);
            areaHallLayout = view.FindViewById<LinearLayout>(Resource.Id.areaHallLayout);
            ceilingHeightLayout = view.FindViewById<LinearLayout>(Resource.Id.ceilingHeightLayout);
            balconyLayout = view.FindViewById<LinearLayout>(Resource.Id.balconyLayout);
            finishingLayout = view.FindViewById<LinearLayout>(Resource.Id.finishingLayout);
            finishAdditionalOrderLayout = view.FindViewById<LinearLayout>(Resource.Id.finishAdditionalOrderLayout);
            axisLayout = view.FindViewById<LinearLayout>(Resource.Id.axisLayout);

            // Rounds the status dot's corners with a radius of 10.5 dp converted by DpToPx for
            // this context.
            float cornerRadius = view.Context.DpToPx(10.5f);
            statusIndicatorView.SetRoundedCorners(cornerRadius);
            BindableViewPager viewPager = view.FindViewById<BindableViewPager>(Resource.Id.bottomTabsIndicatorViewPager);
            // The adapter gets this fragment's BindingContext, so the pager's pages can bind
            // against the same view model.
            viewPager.Adapter = new BindableViewPagerAdapter(view.Context, BindingContext);
            // Each scroll event pushes the pager position into the view model; see
            // BannerPageScrolled.
            viewPager.PageScrolled += BannerPageScrolled;
            termsContainerView = view.FindViewById<View>(Resource.Id.termsContainer);
            buyDealBookingTermsTextView = view.FindViewById<TextView>(Resource.Id.termsTextView);
            termsArrowView = view.FindViewById<View>(Resource.Id.termsArrowView);
            termsAnimatedContainerView = view.FindViewById<LinearLayout>(Resource.Id.termsAnimatedContainer);
            buyTermsContainerView = view.FindViewById<View>(Resource.Id.buyTermsContainer);
            buyTermsTextView = view.FindViewById<TextView>(Resource.Id.buyTermsTextView);
            dealTermsContainerView = view.FindViewById<View>(Resource.Id.dealTermsContainer);
            dealTermsTextView = view.FindViewById<TextView>(Resource.Id.dealTermsTextView);
            bookingTermsContainerView = view.FindViewById<View>(Resource.Id.bookingTermsContainer);
            bookingTermsTextView = view.FindViewById<TextView>(Resource.Id.bookingTermsTextView);
            // Tapping the terms header runs the expand or collapse animation instead of a bound
            // command.
            termsContainerView.Click += ShowTermsContainerAnimated;

            mortgageFiltersRecycler = view.FindViewById<MvxRecyclerView>(Resource.Id.mortgageFiltersRecyclerView);
            // A flexbox layout manager places the mortgage filter items in rows that wrap, not in
            // a single line.
            mortgageFiltersRecycler.SetLayoutManager(new FlexboxLayoutManager(RequireContext()));

            advantagesHeader = view.FindViewById<TextView>(Resource.Id.advantagesHeader);
            advantagesRecycler = view.FindViewById<MvxRecyclerView>(Resource.Id.advantagesRecyclerView);
            // Starts as one horizontal span, which matches AdvantagesFlatSetter's layout for three
            // or fewer items, until the binding sets the real value. The gap strategy lets items
            // move between spans to close gaps in the staggered grid.
            advantagesRecyclerLayoutManager = new StaggeredGridLayoutManager(1, LinearLayoutManager.Horizontal)
            {
                GapStrategy = StaggeredGridLayoutManager.GapHandlingMoveItemsBetweenSpans
            };
            advantagesRecycler.SetLayoutManager(advantagesRecyclerLayoutManager);

            dateKeysHeader = view.FindViewById<TextView>(Resource.Id.dateKeysHeader);
            dateKeysExpandText = view.FindViewById<TextView>(Resource.Id.dateKeysExpandText);
            dateKeysExpandImage = view.FindViewById<ImageView>(Resource.Id.dateKeysArrowDownImageView);
            dateKeysExpander = view.FindViewById<LinearLayout>(Resource.Id.dateKeysExpander);
            dateKeysLayout = view.FindViewById<LinearLayout>(Resource.Id.dateKeysLayout);
            // The handler is attached to the whole date-keys row, not only to the arrow image, but
            // it does nothing while that image is hidden.
            dateKeysLayout.Click += dateKeysExpandImageClick;

            finishingRecycler = view.FindViewById<MvxRecyclerView>(Resource.Id.finishingRecyclerView);
            // A horizontal list, not reversed, for the finishing items.
            finishingRecycler.SetLayoutManager(new LinearLayoutManager(view.Context, LinearLayoutManager.Horizontal, false));

            // Runs after every view above is found, because both methods write to these fields and
            // read the view model's property and building types.
            LocalizeViews();
            HideViews();
        }

        /// <summary>
        /// Toggles the date-keys section. Expanding shows the expander, hides the "expand" text
        /// with Invisible so its space stays reserved, and swaps the chevron to point up.
        /// Collapsing reverses each step and uses Gone for the expander, so it takes no space.
        /// </summary>
        private void dateKeysExpandImageClick(object sender, EventArgs e)
        {
            // When the arrow is not visible there is nothing to expand, so the tap is ignored and
            // the state stays unchanged.
            if(dateKeysExpandImage.Visibility != ViewStates.Visible)
                return;

            dateKeysExpanded = !dateKeysExpanded;

            if (dateKeysExpanded)
            {
                dateKeysExpandText.Visibility = ViewStates.Invisible;
                dateKeysExpander.Visibility = ViewStates.Visible;
                dateKeysExpandImage.SetImageResource(Resource.Drawable.ic_chevron_up);
                dateKeysExpandImage.SetColorFilter(new Color(Context.GetColor(Resource.Color.red_light_error)), PorterDuff.Mode.Dst);
            }
            else
            {
                dateKeysExpandText.Visibility = ViewStates.Visible;
                dateKeysExpander.Visibility = ViewStates.Gone;
                dateKeysExpandImage.SetImageResource(Resource.Drawable.ic_chevron_down);
                dateKeysExpandImage.SetColorFilter(new Color(Context.GetColor(Resource.Color.red_light_error)), PorterDuff.Mode.Dst);
            }
        }

		void LocalizeViews()
		{
			// Sets every fixed label from AppStrings, so the text follows the app's resource
			// strings and not the layout XML.
			districtStaticTextView.Text = AppStrings.DistrictString;
			mortgageCalculatorTextView.Text = AppStrings.MortgageCalculator;
			metroStaticTextView.Text = AppStrings.SubwayString;
			addressStaticTextView.Text = AppStrings.AddressString;
			buildingStaticTextView.Text = AppStrings.BuildingString;
			sectionStaticTextView.Text = AppStrings.SectionString;
			floorStaticTextView.Text = AppStrings.FloorAndTotalFloorsString;
			priceStaticTextView.Text = AppStrings.PriceString;
            basePriceStaticTextView.Text = AppStrings.BasePriceString;
			allAreaStaticTextView.Text = AppStrings.FullAreaString;
			livingAreaStaticTextView.Text = AppStrings.LivingAreaString;
			kitchenAreaStaticTextView.Text = AppStrings.KitchenAreaString;
			hallwayAreaStaticTextView.Text = AppStrings.HallwayAreaString;
			ceilingHeightStaticTextView.Text = AppStrings.CeilingHeigthString;
			balconyTypeStaticTextView.Text = AppStrings.BalconyTypeString;
			finishStaticTextView.Text = AppStrings.FinishString;
            finishAdditionalOrderStaticTextView.Text = AppStrings.FinishAdditionalOrderString;
			axisStaticTextView.Text = AppStrings.AxisString;
			parkingTypeTitle.Text = AppStrings.TypeOfParkingString;
			carliftTitle.Text = AppStrings.CarLift;
			buyDealBookingTermsTextView.Text = AppStrings.BuyDealBookingTermsString;
			buyTermsTextView.Text = AppStrings.BuyTermsString;
			dealTermsTextView.Text = AppStrings.DealTermsString;
            bookingTermsTextView.Text = AppStrings.BookingRegulations;
			// The branches below are ordered so that later ones override earlier ones. A parking
			// place or storeroom first gets the placement label and then its own label. A commercial
			// unit gets the booking text back, but SetAllCaps(false) from the else branch stays in
			// effect.
			if (ViewModel.PropertyType == PropertyType.Flat && ViewModel.PropertyBuildingType == BuildingType.New)
			{
				// Example: a parking place in a new building goes to the else branch first, which
				// gives the placement label and booking-by-phone text in normal case. The parking
				// branch below then replaces only the label, with the car place text.
				apartmentStaticNumberTextView.Text = AppStrings.ApartmentNumberString;
				actionButton.Text = AppStrings.BookingString;
			}
			else
			{
				apartmentStaticNumberTextView.Text = AppStrings.PlacementNumberString;
				actionButton.Text = AppStrings.BookingByPhoneButtonString;
                actionButton.SetAllCaps(false);
			}
			if(ViewModel.PropertyType == PropertyType.Parking)
			{
				apartmentStaticNumberTextView.Text = AppStrings.CarPlaceNumberString;
			}

			if (ViewModel.PropertyType == PropertyType.Storage)
			{
				apartmentStaticNumberTextView.Text = AppStrings.StorageNumberString;
			}

			// In a commercial building the action button always reads as booking, whatever the
			// property type.
			if(ViewModel.PropertyBuildingType == BuildingType.Commercial)
			{
				actionButton.Text = AppStrings.BookingString;
			}

            // Section headers are set last; the branches above do not depend on them.
            advantagesHeader.Text = AppStrings.UniqueAdvantagesString;
            dateKeysHeader.Text = AppStrings.DateKeysLabel;
		}

		/// <summary>
		/// Hides rows that do not apply to this listing, using the building type first and the
		/// property type second. It runs once, at view creation, so later changes to these view
		/// model properties do not re-run it.
		/// </summary>
		void HideViews()
		{
			if (ViewModel.PropertyBuildingType == BuildingType.New)
			{
				// In a new building, any unit that is not a flat loses the flat-only rows: living,
				// kitchen and hall areas, balcony, finishing, additional finishing order and axis.
				if (ViewModel.PropertyType != PropertyType.Flat)
				{
					areaLivingLayout.Visibility = ViewStates.Gone;
					areaKitchenLayout.Visibility = ViewStates.Gone;
					areaHallLayout.Visibility = ViewStates.Gone;
					balconyLayout.Visibility = ViewStates.Gone;
					finishingLayout.Visibility = ViewStates.Gone;
                    finishAdditionalOrderLayout.Visibility = ViewStates.Gone;
					axisLayout.Visibility = ViewStates.Gone;
				}
				if (ViewModel.PropertyType == PropertyType.Parking)
				{
					// Parking shows its own parameters (parking type, car lift) in place of
					// ceiling height. Example: a new-building parking place ends with its area
					// rows hidden, parking params visible and ceiling height hidden.
					parkingParamsLayout.Visibility = ViewStates.Visible;
					ceilingHeightLayout.Visibility = ViewStates.Gone;
				}
				if(ViewModel.PropertyType == PropertyType.Storage)
				{
					shareButton.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				// For any building type other than new, the flat-detail rows and the cart and
				// compare buttons are hidden and ceiling height is forced visible. The
				// HasCeilingHeight binding in DoBind also sets that layout's visibility.
				areaLivingLayout.Visibility = ViewStates.Gone;
				areaKitchenLayout.Visibility = ViewStates.Gone;
				areaHallLayout.Visibility = ViewStates.Gone;
				axisLayout.Visibility = ViewStates.Gone;
                cartButton.Visibility = ViewStates.Gone;
                compareButton.Visibility = ViewStates.Gone;
				ceilingHeightLayout.Visibility = ViewStates.Visible;
				balconyLayout.Visibility = ViewStates.Gone;
				finishingLayout.Visibility = ViewStates.Gone;
                finishAdditionalOrderLayout.Visibility = ViewStates.Gone;

				// Only the buy-terms row is hidden here. The deal and booking terms rows stay
				// available.
				buyTermsContainerView.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Builds an unstarted animator that moves the view's layout height from "from" to "to"
		/// pixels over "duration" milliseconds. On each frame it writes the value into
		/// LayoutParameters and assigns them back, which makes Android lay the view out again at
		/// the new height. The caller must call Start.
		/// </summary>
		private ValueAnimator AnimateCollapse(int from, int to, int duration, View animatedView)
        {
			var animator = ValueAnimator.OfInt(from, to);
			animator.SetDuration(duration);
			animator.Update += (sender, e) =>
			{
				var value = (int)animator.AnimatedValue;
				var layoutParams = animatedView.LayoutParameters;
				layoutParams.Height = value;
				animatedView.LayoutParameters = layoutParams;
			};
            return animator;
        }

		/// <summary>
		/// Reports the tap to analytics, then expands or collapses the terms panel to a fixed 171
		/// dp height (converted by DpToPx) over 500 ms.
		/// </summary>
		void ShowTermsContainerAnimated(object sender, EventArgs e)
		{
			Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_descFlat_btn_ConditionUnited");

			_termsContainerOpen = !_termsContainerOpen;

			// If the flip just set the state to closed while the arrow is still showing, the flip
			// is undone. A tap with the arrow visible therefore always opens the panel. Example:
			// state true with the arrow visible becomes false, then true again, and the panel
			// animates open from 0.
			if (termsArrowView.Visibility == ViewStates.Visible && !_termsContainerOpen)
			{
				_termsContainerOpen = !_termsContainerOpen;
			}

			// The arrow is shown only while the panel is closed, and the next tap uses it as the
			// closed-state signal.
			termsArrowView.Visibility = _termsContainerOpen ? ViewStates.Invisible : ViewStates.Visible;

            int termsLayoutTextHeight = 171;

            // Opening always starts from height 0 and closing always starts from the full 171 dp,
            // whatever height the panel has at that moment.
            if (_termsContainerOpen)
			{
				AnimateCollapse(0, (int)Android.App.Application.Context.DpToPx(termsLayoutTextHeight), 500, termsAnimatedContainerView).Start();
			}
			else
			{
				AnimateCollapse((int)Android.App.Application.Context.DpToPx(termsLayoutTextHeight), 0, 500, termsAnimatedContainerView).Start();
			}
        }

		/// <summary>
		/// Creates the MvvmCross binding set between this fragment and its view model. None of
		/// these bindings take effect until Apply at the end.
		/// </summary>
		protected override void DoBind()
		{
			base.DoBind();

			var bindingSet = this.CreateBindingSet<ComplexDetailsActivity, ComplexDetailsViewModel>();

			bindingSet.Bind(districtTextView).For(v => v.Text).To(vm => vm.Area);
			bindingSet.Bind(metroTextView).For(v => v.Text).To(vm => vm.Subway);
			bindingSet.Bind(addressTextView).For(v => v.Text).To(vm => vm.Address);
			bindingSet.Bind(cartButton).For(v => v.BindClick()).To(vm => vm.AddToCartCommand);
			// The cart icon reflects IsFavorite. The converter picks the filled drawable id for
			// true and the outline one for false, and BindDrawableId applies that id.
			bindingSet.Bind(cartButton).For(v => v.BindDrawableId()).To(vm => vm.IsFavorite)
				.WithConversion(new BoolToStateGenericConverter<int>
				{
					TrueValue = Resource.Drawable.ic_favorite_filled,
					FalseValue = Resource.Drawable.ic_favorite_not_filled
				});

			bindingSet.Bind(compareButton).For(v => v.BindClick()).To(vm => vm.AddToCompareCommand);
			// Compare is shown only when IsComparable is true. Its icon switches on IsCompared the
			// same way the cart icon does.
			bindingSet.Bind(compareButton).For(v => v.BindVisible()).To(vm => vm.IsComparable);
			bindingSet.Bind(compareButton).For(v => v.BindDrawableId()).To(vm => vm.IsCompared)
				.WithConversion(new BoolToStateGenericConverter<int>
				{
					TrueValue = Resource.Drawable.ic_ddddd,
					FalseValue = Resource.Drawable.icon_compare
				});

			bindingSet.Bind(buildingTextView).For(v => v.Text).To(vm => vm.BuildingTitle);
			bindingSet.Bind(sectionTextView).For(v => v.Text).To(vm => vm.Entrance);
			bindingSet.Bind(floorTextView).For(v => v.Text).To(vm => vm.FloorAndTotalFloors);
			bindingSet.Bind(priceTextView).For(v => v.Text).To(vm => vm.TotalCost);
			bindingSet.Bind(basePriceTextView).For(v => v.Text).To(vm => vm.TotalCostBase);
			bindingSet.Bind(allAreaTextView).For(v => v.Text).To(vm => vm.AreaAll);
			bindingSet.Bind(livingAreaTextView).For(v => v.Text).To(vm => vm.AreaLiving);
			bindingSet.Bind(kitchenAreaTextView).For(v => v.Text).To(vm => vm.AreaKitchen);
			bindingSet.Bind(hallwayAreaTextView).For(v => v.Text).To(vm => vm.AreaHall);
			bindingSet.Bind(ceilingHeightTextView).For(v => v.Text).To(vm => vm.CeilingHeight);
			bindingSet.Bind(ceilingHeightLayout).For(v => v.BindVisible()).To(vm => vm.HasCeilingHeight);
			bindingSet.Bind(balconyTypeTextView).For(v => v.Text).To(vm => vm.Balcony);
			bindingSet.Bind(finishTextView).For(v => v.Text).To(vm => vm.Finished);
			// The same FinishAdditionalOrderAvailable flag sets the yes or no text and decides
			// whether the arrow shows, which marks the row as one that can be tapped.
			bindingSet.Bind(finishAdditionalOrderTextView).For(v => v.Text)
                .To(vm => vm.FinishAdditionalOrderAvailable)
                .WithConversion<TrueFalseToYesNoValueConverter>();
			bindingSet.Bind(finishAdditionalOrderArrowImageView).For(v => v.BindVisible()).To(vm => vm.FinishAdditionalOrderAvailable);
            bindingSet.Bind(finishAdditionalOrderLayout).For(v => v.BindClick()).To(vm => vm.OpenFinishAdditionalOrderCommand);
			bindingSet.Bind(axisTextView).For(v => v.Text).To(vm => vm.Osi);
			// buyTermsContainerView has two click bindings, to ShowBuyConditionsCommand and to
			// CardTermsCommand. Which one takes effect depends on how MvvmCross applies both click
			// targets to the same view.
			bindingSet.Bind(buyTermsContainerView).For(v => v.BindClick()).To(vm => vm.ShowBuyConditionsCommand);
			bindingSet.Bind(mortgageCalculatorContainer).For(v => v.BindClick()).To(vm => vm.OpenMortgageCalculatorCommand);
			bindingSet.Bind(actionButton).For(v => v.BindClick()).To(vm => vm.BookCommand);
			// Book is bound both as the click command and as the button's Enabled flag, so
			// BookEnabled can block taps even if the command itself could run.
			bindingSet.Bind(actionButton).For(v => v.Enabled).To(vm => vm.BookEnabled);
			bindingSet.Bind(buyTermsContainerView).For(v => v.BindClick()).To(vm => vm.CardTermsCommand);
			bindingSet.Bind(dealTermsContainerView).For(v => v.BindClick()).To(vm => vm.OpenDealsRulesCommand);
			bindingSet.Bind(bookingTermsContainerView).For(v => v.BindClick()).To(vm => vm.OpenBookingRulesCommand);
			bindingSet.Bind(apartmentNumberTextView).For(v => v.Text).To(vm => vm.ApartmentNumber);
			bindingSet.Bind(statusTextView).For(v => v.Text).To(vm => vm.ApartmentStatus);
			// The status dot's background is rebuilt from the RGB value by the converter. The
			// rounded corners set in DoOnViewCreated apply to the view.
			bindingSet.Bind(statusIndicatorView)
				.For(v => v.Background)
				.To(vm => vm.ApartmentStatusColorRgb)
                .WithConversion<Converters.RgbColorToBackgroundDrawableConverter>();
			bindingSet.Bind(parkinhTypeText).For(v => v.Text).To(vm => vm.ParkingType);
			bindingSet.Bind(carliftText).For(v => v.Text).To(vm => vm.CarLift);
			// Binds the fragment's own AdvantagesFlatSetter property, so a change in the advantage
			// items can switch the advantages grid between its two layouts.
			bindingSet.Bind(this).For(v => v.AdvantagesFlatSetter).To(vm => vm.AdvantageItems).WithConversion<ObservableCollectionToIntCounterConverter>();
			// Commission visibility goes through BoolToGoneConverter, so the row takes no space
			// when it is hidden.
			bindingSet.Bind(commissionLayout).For(v => v.Visibility).To(vm => vm.IsCommisionVisible).WithConversion<Converters.BoolToGoneConverter>();

			bindingSet.Apply();
		}

		/// <summary>
		/// PageScrolled fires many times during a drag. e.Position is the index of the page at the
		/// left edge, so the view model's index moves to the next page only once that page reaches
		/// the left edge.
		/// </summary>
		void BannerPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
		{
			ViewModel.ImageSelectedIndex = e.Position;
		}
	}
}
