/*
 * View holders for cards of blocks, flat types, parking places and parking groups, a grid of car
 * places, and selectable text items. Each holder follows the same two steps: DoInit looks up its
 * child views after base.DoInit, and BindData builds an MvvmCross binding set from those views to
 * its view model and applies it. Expandable cards bind the view model's IsExpanded to a holder
 * property whose setter redraws the arrow, the header color and the body visibility. Taps are
 * routed to view-model commands.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.Converters;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.SearchResults;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Utils;
using Application = Android.App.Application;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    /// <summary>
    /// Block card with a header bound to the block title, minimum cost, completion type and count,
    /// and a body that shows only while the card is expanded.
    /// </summary>
    public class FlatBlockViewHolder : CardViewHolder
    {
        #region Controls

        private TextView buildingLabel;
        private TextView minPrice;
        private TextView deliveryDateLabel;
        private TextView countLabel;
        private ImageView expandImageView;
        private LinearLayout titleLayout;
        private LinearLayout bottomLayout;

        #endregion

        #region Property

        private bool isExpanded;

        /// <summary>
        /// One flag updates three views. True gives the up arrow, a header colored #F2F5F9 and a
        /// visible bottomLayout. False gives the down arrow, white at alpha 1 of 255 (almost
        /// transparent) and bottomLayout Gone, so the collapsed body takes no space.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                expandImageView.SetImageResource(value ? Resource.Drawable.ic_arrow_up : Resource.Drawable.ic_arrow_down);
                titleLayout.SetBackgroundColor(value ? Color.ParseColor("#F2F5F9") : Color.Argb(1, 255, 255, 255));
                bottomLayout.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        #endregion

        public FlatBlockViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            buildingLabel = view.FindViewById<TextView>(Resource.Id.buildingLabel);
            minPrice = view.FindViewById<TextView>(Resource.Id.minPrice);
            deliveryDateLabel = view.FindViewById<TextView>(Resource.Id.deliveryDateLabel);
            countLabel = view.FindViewById<TextView>(Resource.Id.countLabel);
            expandImageView = view.FindViewById<ImageView>(Resource.Id.expandImageView);
            titleLayout = view.FindViewById<LinearLayout>(Resource.Id.titleLayout);
            bottomLayout = view.FindViewById<LinearLayout>(Resource.Id.bottomLayout);

            // When the main display is under 641 px wide (say 640), the margin space and the count
            // label are set to Gone and free their room. At 641 px and wider, both stay as laid
            // out. The check is made in DoInit, not on each bind.
            if (Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width < 641)
            {
                view.FindViewById<Space>(Resource.Id.marginSpace).Visibility = ViewStates.Gone;
                countLabel.Visibility = ViewStates.Gone;
            }
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<FlatBlockViewHolder, LifeBlockItemViewModel>();
            set.Bind(buildingLabel).To(vm => vm.BlockTitleShort);
            set.Bind(minPrice).To(vm => vm.CostMin);
            set.Bind(deliveryDateLabel).To(vm => vm.CompletionTypeShort);
            set.Bind(countLabel).To(vm => vm.Count);

            // The holder itself is the binding target, so each change of the view model's
            // IsExpanded runs the setter above.
            set.Bind(this).For(v => v.IsExpanded).To(vm => vm.IsExpanded);

            // A header tap runs FlatClickCommand. The card changes only when the view model
            // changes IsExpanded, through the binding above.
            set.Bind(titleLayout).For(v => v.BindClick()).To(vm => vm.FlatClickCommand);

            set.Apply();
        }
    }

    /// <summary>
    /// Row for one flat type: count, area range and price range, with either the type label or a
    /// parking or storage icon.
    /// </summary>
    public class FlatBlockTypeViewHolder : CardViewHolder
    {
        #region Controls

        private TextView typeTextView;
        private TextView countTextView;
        private TextView minAreaTextView;
        private TextView maxAreaTextView;
        private TextView minPriceTextView;
        private TextView maxPriceTextView;
        private LinearLayout layout;
        private ImageView parkingIcon;
        private ImageView storageIcon;

        #endregion

        #region Property

        public PropertyType IconType
        {
            // Parking and Storage show their icon in place of the type label; any other value
            // shows the label again, so a recycled holder drops the previous item's icon.
            set
            {
                if (value == PropertyType.Parking)
                {
                    parkingIcon.Visibility = ViewStates.Visible;
                    storageIcon.Visibility = ViewStates.Invisible;
                    typeTextView.Visibility = ViewStates.Invisible;
                }
                else if (value == PropertyType.Storage)
                {
                    parkingIcon.Visibility = ViewStates.Invisible;
                    storageIcon.Visibility = ViewStates.Visible;
                    typeTextView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    parkingIcon.Visibility = ViewStates.Invisible;
                    storageIcon.Visibility = ViewStates.Invisible;
                    typeTextView.Visibility = ViewStates.Visible;
                }
            }
        }

        #endregion

        public FlatBlockTypeViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            layout = view.FindViewById<LinearLayout>(Resource.Id.layout);
            typeTextView = view.FindViewById<TextView>(Resource.Id.typeTextView);
            countTextView = view.FindViewById<TextView>(Resource.Id.countTextView);
            minAreaTextView = view.FindViewById<TextView>(Resource.Id.minAreaTextView);
            maxAreaTextView = view.FindViewById<TextView>(Resource.Id.maxAreaTextView);
            minPriceTextView = view.FindViewById<TextView>(Resource.Id.minPriceTextView);
            maxPriceTextView = view.FindViewById<TextView>(Resource.Id.maxPriceTextView);

            parkingIcon = view.FindViewById<ImageView>(Resource.Id.parkingIcon);
            storageIcon = view.FindViewById<ImageView>(Resource.Id.storageIcon);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<FlatBlockTypeViewHolder, FlatBlockViewModel>();
            // RoomCounterToStringConverter turns FlatType into the label text instead of showing
            // the raw value.
            set.Bind(typeTextView).To(vm => vm.FlatType).WithConversion(RoomCounterToStringConverter.Instance);
            set.Bind(countTextView).To(vm => vm.Count);
            set.Bind(minAreaTextView).To(vm => vm.AreaAllMin);
            set.Bind(maxAreaTextView).To(vm => vm.AreaAllMax);
            set.Bind(minPriceTextView).To(vm => vm.CostMin);
            set.Bind(maxPriceTextView).To(vm => vm.CostMax);
            set.Bind(layout).For(v => v.BindClick()).To(vm => vm.ClickCommand);
            // IconType has only a setter, so it cannot be read in a lambda such as v =>
            // v.IconType. The target is named by string instead, and each PropertyType change runs
            // the setter above.
            set.Bind(this).For(nameof(IconType)).To(vm => vm.PropertyType);

            set.Apply();
        }
    }

    /// <summary>
    /// Card for one parking place. Only bottomLayout is looked up, so that its taps go to
    /// PlaceClickCommand.
    /// </summary>
    public class ParkingItemViewHolder : CardViewHolder
    {
        #region Controls

        private LinearLayout bottomLayout;

        #endregion

        public ParkingItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            bottomLayout = view.FindViewById<LinearLayout>(Resource.Id.bottomLayout);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ParkingItemViewHolder, ParkingItemViewModel>();
            set.Bind(bottomLayout).For(v => v.BindClick()).To(vm => vm.PlaceClickCommand);

            set.Apply();
        }
    }

    /// <summary>
    /// Expandable parking group card. Its IsExpanded setter uses the same arrow, color and
    /// visibility rules as FlatBlockViewHolder.
    /// </summary>
    public class ParkingGroupViewHolder : CardViewHolder
    {
        #region Controls

        private ImageView expandImageView;
        private LinearLayout titleLayout;
        private LinearLayout bottomLayout;

        #endregion

        #region Property

        private bool isExpanded;

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                expandImageView.SetImageResource(value ? Resource.Drawable.ic_arrow_up : Resource.Drawable.ic_arrow_down);
                titleLayout.SetBackgroundColor(value ? Color.ParseColor("#F2F5F9") : Color.Argb(1, 255, 255, 255));
                bottomLayout.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        #endregion

        public ParkingGroupViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            expandImageView = view.FindViewById<ImageView>(Resource.Id.expandImageView);
            titleLayout = view.FindViewById<LinearLayout>(Resource.Id.titleLayout);
            bottomLayout = view.FindViewById<LinearLayout>(Resource.Id.bottomLayout);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<ParkingGroupViewHolder, ParkingGroupViewModel>();
            set.Bind(this).For(v => v.IsExpanded).To(vm => vm.IsExpanded);

            // A header tap runs HeaderClickCommand. The card expands only when the view model
            // changes IsExpanded.
            set.Bind(titleLayout).For(v => v.BindClick()).To(vm => vm.HeaderClickCommand);

            set.Apply();
        }
    }

    /// <summary>
    /// Card that hosts a nested MvxRecyclerView of car places laid out as a grid. It adds no
    /// bindings of its own.
    /// </summary>
    public class CarplacesGroupsViewHolder : CardViewHolder
    {
        public CarplacesGroupsViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.carplacesGroupsRecyclerView);

            // With a span count of 4, items fill four columns per row, so 10 places give rows of
            // 4, 4 and 2.
            var layoutManager = new GridLayoutManager(recyclerView.Context, 4);

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new CarPlaceItemDecoration());
        }

        /// <summary>
        /// Spaces grid cells evenly by giving each item half the spacing on every side.
        /// </summary>
        private class CarPlaceItemDecoration : RecyclerView.ItemDecoration
        {
            /// <summary>
            /// This is 8 dp converted to pixels when the decoration is constructed, using the
            /// application context.
            /// </summary>
            public int HorizontalSpacing { get; set; } = (int)Application.Context.DpToPx(8);

            public int VerticalSpacing { get; set; } = (int)Application.Context.DpToPx(8);

            public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent,
                RecyclerView.State state)
            {
                // When the parent has no child views, the method returns and leaves outRect as
                // passed in, so no offsets are added.
                if (parent.ChildCount <= 0)
                    return;

                // Shifting right by 1 halves the spacing and rounds down. At 16 px every edge gets
                // 8 px, so neighbours are 8 + 8 = 16 px apart while the grid's outer edges keep 8
                // px. An odd value such as 17 gives 8 per side.
                outRect.Top = VerticalSpacing >> 1;
                outRect.Bottom = VerticalSpacing >> 1;
                outRect.Left = HorizontalSpacing >> 1;
                outRect.Right = HorizontalSpacing >> 1;
            }
        }
    }

    /// <summary>
    /// Text item whose selection swaps its background drawable and text color. The fields are
    /// protected and IsSelected is virtual, so subclasses can use them.
    /// </summary>
    public class SelectableSimpleCollectionItemViewHolder : CardViewHolder
    {
        #region Controls

        protected TextView textView;

        #endregion

        #region Properties

        protected bool isSelected;
        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                SetViewState();
            }
        }

        #endregion

        public View View { get; private set; }

        public SelectableSimpleCollectionItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view,
            context)
        {
        }

        protected override void DoInit(View view)
        {
            // View is assigned before base.DoInit, so it is already set while the base
            // initialisation runs.
            View = view;

            base.DoInit(view);

            textView = view.FindViewById<TextView>(Resource.Id.text);
        }

        /// <summary>
        /// When selected, the item uses point_selected with main_green text; otherwise it uses
        /// point_not_selected with black_text. The background goes on ItemView, the holder's root
        /// view. SetViewState reads textView, so it must not run before DoInit.
        /// </summary>
        protected void SetViewState()
        {
            var background = isSelected ? Resource.Drawable.point_selected : Resource.Drawable.point_not_selected;
            ItemView.SetBackgroundResource(background);

            var color = IsSelected ? ResourceUtils.GetColor(Resource.Color.main_green) : ResourceUtils.GetColor(Resource.Color.black_text);
            textView.SetTextColor(color);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<SelectableSimpleCollectionItemViewHolder, SelectableFeedItemViewModel>();
            set.Bind(textView).For(v => v.Text).To(vm => vm.Text);

            // Binding IsSelected runs its setter, which calls SetViewState, so each change redraws
            // the background and the text color.
            set.Bind(this).For(v => v.IsSelected).To(vm => vm.IsSelected);

            set.Apply();
        }
    }
}
