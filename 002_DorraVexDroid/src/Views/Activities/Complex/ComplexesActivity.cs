/*
 * Shows the complexes page as a fragment and keeps its controls in step with ComplexesViewModel.
 * DoOnViewCreated looks up every view, gives the list, grid and planning recycler views their
 * adapters and item templates, and adds a touch handler that settles scroll conflicts with the
 * outer containers. DoBind then links those views to view-model state and commands. The four bool
 * properties are binding targets that turn view-model flags into icon or visibility changes. Their
 * setters use the looked-up buttons, so they only work after DoOnViewCreated has run.
 */
using System;
using Android.OS;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Adapter;
using DorraVex.Droid.Adapter.TemplateSelectors;
using DorraVex.Droid.Adapter.ViewHolders;
using DorraVex.Droid.Platform.Listeners;
using DorraVex.Droid.Views.Controls;
using DorraVex.Droid.Views.Fragments.Abstractions;
using Android.Widget;

namespace DorraVex.Droid.Views.Activities.Complex
{
	/// <summary>
	/// Each attribute registers a presentation under the same host view model but with a different
	/// container id and host fragment type, so the page can open inside any of these four hosts.
	/// </summary>
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.content_frame,
		true,
		fragmentHostViewType: typeof(Fragments.HomeFragment))]
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.drawer_nav_view,
		true,
		fragmentHostViewType: typeof(Fragments.SideMenuFragment))]
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.action_cabinet,
		true,
		fragmentHostViewType: typeof(Fragments.Interaction.CabinetFragment))]
	[MvxFragmentPresentation(
		typeof(MainViewModel),
		Resource.Id.mortgage_layout,
		true,
		fragmentHostViewType: typeof(Fragments.MortgageSection.MortgageMainFragment))]
	public class ComplexesActivity : BaseFragmentTitled<ComplexesViewModel>
	{
		/// <summary>
		/// View references start null and are assigned only in DoOnViewCreated.
		/// </summary>
		private Group roomsCountGroup;
		private ImageButton roomsCountLeftImageButton;
		private ImageButton roomsCountRightImageButton;
		private TextView roomsCountTitleTextView;
		private ImageButton entranceLeftImageButton;
		private ImageButton entranceRightImageButton;
		private TextView entranceTitleTextView;
		private View recyclerViewTitleView;
		private TextView floorTextView;
		private TextView apartmentsTextView;
		private CustomRecyclerView listRecyclerView;
		private CustomRecyclerView gridRecyclerView;
		private CustomRecyclerView planningRecyclerView;
		private ScrollView gridScrollView;
		private HorizontalScrollView horizontalScrollView;
		private ProgressBar progressBar;
		private ImageButton menuItemViewSelector;
		private ImageButton menuItemSort;
		private ImageButton emptyFloorsButton;
		private LinearLayout sortView;

		/// <summary>
		/// Backing values for the bindable properties below; the setters also push each new value
		/// straight into a view.
		/// </summary>
		private bool sortButtonVisible = false;
		private bool sortAscension = false;
		private bool emptyFloorsButtonVisible = false;
		private bool emptyFloorsVisibility = false;

		/// <summary>
		/// Bound to SortEnabled in DoBind. The setter uses Invisible rather than Gone, so the sort
		/// button keeps its layout space while hidden.
		/// </summary>
		public bool SortButtonVisible
		{
			set
			{
				sortButtonVisible = value;
				menuItemSort.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
			}
			get
			{
				return sortButtonVisible;
			}
		}

		/// <summary>
		/// true shows ic_filterArrow1 and false shows ic_filterArrow2 on the sort button.
		/// </summary>
		public bool SortAscension
		{
			set
			{
				sortAscension = value;
				int resId = value ? Resource.Drawable.ic_filterArrow1 : Resource.Drawable.ic_filterArrow2;
				menuItemSort.SetImageResource(resId);
			}
			get
			{
				return sortAscension;
			}
		}

		/// <summary>
		/// Toggles the empty-floors button between Visible and Invisible, keeping its layout space.
		/// </summary>
		public bool EmptyFloorsButtonVisible
		{
			set
			{
				emptyFloorsButtonVisible = value;
				emptyFloorsButton.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
			}
			get
			{
				return emptyFloorsButtonVisible;
			}
		}

		/// <summary>
		/// Bound to ShowEmptyFloors, so the button icon switches between empty_floors_on and
		/// empty_floors_off.
		/// </summary>
		public bool EmptyFloorsVisibility
		{
			set
			{
				emptyFloorsVisibility = value;
				int resId = value ? Resource.Drawable.empty_floors_on : Resource.Drawable.empty_floors_off;
				emptyFloorsButton.SetImageResource(resId);
			}
			get
			{
				return emptyFloorsVisibility;
			}
		}

		/// <summary>
		/// Passes the page_complexes layout to the base fragment.
		/// </summary>
		public ComplexesActivity() : base(Resource.Layout.page_complexes)
		{
		}

		protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
		{
			base.DoOnViewCreated(view, savedInstanceState);
			roomsCountGroup = view.FindViewById<Group>(Resource.Id.rooms_group);
			roomsCountLeftImageButton = view.FindViewById<ImageButton>(Resource.Id.rooms_left_arrow);
			roomsCountRightImageButton = view.FindViewById<ImageButton>(Resource.Id.rooms_right_arrow);
			roomsCountTitleTextView = view.FindViewById<TextView>(Resource.Id.rooms_title_textview);
			entranceLeftImageButton = view.FindViewById<ImageButton>(Resource.Id.entrance_left_arrow);
			entranceRightImageButton = view.FindViewById<ImageButton>(Resource.Id.entrance_right_arrow);
			entranceTitleTextView = view.FindViewById<TextView>(Resource.Id.entrance_title_textview);
			recyclerViewTitleView = view.FindViewById<View>(Resource.Id.recycler_view_titles);
			floorTextView = view.FindViewById<TextView>(Resource.Id.floorTextView);
			apartmentsTextView = view.FindViewById<TextView>(Resource.Id.apartmentsTextView);
			listRecyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.recyclerView);
			gridRecyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.myGridView);
			planningRecyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.planningRecyclerView);
			gridScrollView = view.FindViewById<ScrollView>(Resource.Id.verticalScrollView);
			horizontalScrollView = view.FindViewById<HorizontalScrollView>(Resource.Id.horizontalScrollView);
			menuItemViewSelector = view.FindViewById<ImageButton>(Resource.Id.imageButtonTable);
			menuItemSort = view.FindViewById<ImageButton>(Resource.Id.imageButtonUpFilter);
			emptyFloorsButton = view.FindViewById<ImageButton>(Resource.Id.empty_floors_button);
			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			sortView = view.FindViewById<LinearLayout>(Resource.Id.sort_view);

			// One binding context is shared by all three adapters, so item bindings resolve
			// against this page's context.
			IMvxAndroidBindingContext bindingContext = (IMvxAndroidBindingContext)BindingContext;

			listRecyclerView.Adapter = new RecycleViewBindableAdapter(bindingContext);
			listRecyclerView.ItemTemplateSelector = new TemplateSelector()
					.AddElement<ComplexListFloorSectionItemViewModel, ComplexListFloorSectionItemViewHolder>(Resource.Layout.cmp_complex_list_item_floor_section);

			// The scroll listener is built around the grid recycler view and handed to that view's
			// own adapter.
			ComplexGridRecyclerViewOnScrollListener listener = new ComplexGridRecyclerViewOnScrollListener(gridRecyclerView);
			gridRecyclerView.Adapter = new	ComplexGridRecyclerAdapter(bindingContext, listener);
			gridRecyclerView.ItemTemplateSelector = new TemplateSelector()
					.AddElement<ComplexGridFloorSectionItemViewModel, ComplexGridFloorSectionItemViewHolder>(Resource.Layout.cmp_complex_grid_item_floor_section);

            planningRecyclerView.Adapter = new RecycleViewBindableAdapter(bindingContext);
            planningRecyclerView.ItemTemplateSelector = new TemplateSelector()
                    .AddElement<ComplexItemViewModel, ComplexPlanningItemViewHolder>(Resource.Layout.cmp_complexplanning_item);

            // These locals are captured by the touch lambda below and keep the touch-down position
            // between events. IsHorizontal is 1, so it does not change the comparison.
            float StartX = 0, StartY = 0;
            int IsHorizontal = 1;
            // On Down, stops the grandparent from intercepting touches, so horizontal drags reach
            // this scroll view. On Move, if vertical travel is larger, for example 10 px across
            // against 30 px down, the parent may intercept again. On Up, the grandparent is
            // released. Returning false lets the scroll view handle every event itself.
            horizontalScrollView.SetOnTouchListener(new ViewOnTouchListener((v, motionEvent) => 
            {
                switch (motionEvent.Action)
                {
                    case MotionEventActions.Down:
                        StartX = motionEvent.RawX;
                        StartY = motionEvent.RawY;
                        horizontalScrollView.Parent.Parent.RequestDisallowInterceptTouchEvent(true);
                        break;
                    case MotionEventActions.Move:
                        if (IsHorizontal * Math.Abs(StartX - motionEvent.RawX) < IsHorizontal * Math.Abs(StartY - motionEvent.RawY))
                        {
                            horizontalScrollView.Parent.RequestDisallowInterceptTouchEvent(false);
                        }
                        break;
                    case MotionEventActions.Up:
                        horizontalScrollView.Parent.Parent.RequestDisallowInterceptTouchEvent(false);
                        break;
                }
                return false;
            }));

            // Starts hidden; the RightRoomArrowVisible binding in DoBind decides later whether it
            // shows.
            roomsCountRightImageButton.Visibility = ViewStates.Invisible;

            // Commercial complexes have no view switcher, empty-floor toggle or sort bar. These are hidden with
            // Gone, so they take no layout space, rather than Invisible. This runs before DoBind,
            // so any binding that later drives one of these views can show it again.
            if (ViewModel.BuildingType == BuildingType.Commercial) 
            {
                menuItemViewSelector.Visibility = ViewStates.Gone;
                emptyFloorsButton.Visibility = ViewStates.Gone;
                ((View)view.FindViewById(Resource.Id.upFilterLayout)).Visibility = ViewStates.Gone;
            }
        }

		/// <summary>
		/// All bindings are collected in one set and only take effect at Apply.
		/// </summary>
		protected override void DoBind()
		{
			base.DoBind();

			var set = this.CreateBindingSet<ComplexesActivity, ComplexesViewModel>();

			// SortEnabled drives both the sort button, through the SortButtonVisible setter, and
			// the sort bar.
			set.Bind(this).For(v => v.SortButtonVisible).To(vm => vm.SortEnabled);
			set.Bind(sortView).For(v => v.BindVisible()).To(vm => vm.SortEnabled);

			set.Bind(this).For(v => v.SortAscension).To(vm => vm.SortAscension);

			// The empty-floors button is shown only in grid layout. Its icon follows
			// ShowEmptyFloors separately.
			set.Bind(emptyFloorsButton).For(v => v.BindVisible()).To(vm => vm.IsGridLayout);
			set.Bind(this).For(v => v.EmptyFloorsVisibility).To(vm => vm.ShowEmptyFloors);

			/**
			 * Rooms count bind
			 */
			set.Bind(roomsCountGroup).For(v => v.BindVisible()).To(vm => vm.IsRoomCountViewVisible);
			// The arrows run the view model's decrease and increase commands. Whether each arrow
			// shows is bound separately, so the view model can hide an arrow at either end.
			set.Bind(roomsCountLeftImageButton).For(v => v.BindClick()).To(vm => vm.DecreaseRoomsCountFilterCommand);
			set.Bind(roomsCountRightImageButton).For(v => v.BindClick()).To(vm => vm.IncreaseRoomsCountFilterCommand);

			set.Bind(roomsCountLeftImageButton).For(v => v.BindVisible()).To(vm => vm.LeftRoomArrowVisible);
			set.Bind(roomsCountRightImageButton).For(v => v.BindVisible()).To(vm => vm.RightRoomArrowVisible);
			set.Bind(roomsCountTitleTextView).For(v => v.Text).To(vm => vm.RoomTypeTitle);
			/**
			 * Entrance count bind
			 */
			set.Bind(entranceLeftImageButton).For(v => v.BindClick()).To(vm => vm.DecreaseEntranceFilterCommand);
			set.Bind(entranceRightImageButton).For(v => v.BindClick()).To(vm => vm.IncreaseEntranceFilterCommand);

			set.Bind(entranceLeftImageButton).For(v => v.BindVisible()).To(vm => vm.LeftEnterArrowVisible);
			set.Bind(entranceRightImageButton).For(v => v.BindVisible()).To(vm => vm.RightEnterArrowVisible);
			set.Bind(entranceTitleTextView).For(v => v.Text).To(vm => vm.EntranceTitle);

			// The column header row and its floor and apartments texts come from the view model.
			set.Bind(recyclerViewTitleView).For(v => v.BindVisible()).To(vm => vm.IsCollectionTitleVisible);
			set.Bind(floorTextView).For(v => v.Text).To(vm => vm.FloorTitle);
			set.Bind(apartmentsTextView).For(v => v.Text).To(vm => vm.ApartmentsTitle);

			// Each of the three collections has its own visibility flag, so the view model chooses
			// which layout is on screen.
			set.Bind(listRecyclerView).For(v => v.BindVisible()).To(vm => vm.IsListViewVisible);
			set.Bind(listRecyclerView).For(v => v.ItemsSource).To(vm => vm.ListItemsCollection);

			// Grid visibility is bound to the scroll view that wraps the grid, not to the grid
			// recycler view.
			set.Bind(gridScrollView).For(v => v.BindVisible()).To(vm => vm.IsGridViewVisible);
			set.Bind(gridRecyclerView).For(v => v.ItemsSource).To(vm => vm.GridItemsCollection);

            set.Bind(planningRecyclerView).For(v => v.BindVisible()).To(vm => vm.IsPlanningViewVisible);
            set.Bind(planningRecyclerView).For(v => v.ItemsSource).To(vm => vm.LayoutItemsCollection);

            // The progress bar is shown while LoadDataCommand is executing.
            set.Bind(progressBar).For(v => v.BindVisible()).To(vm => vm.LoadDataCommand.IsExecuting);

			set.Apply();
		}

		/// <summary>
		/// Returning true marks the item as handled. Ids other than the view selector and sort go
		/// to the base implementation.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.menu_item_view_selector)
			{
				ViewModel.SelectViewTypeCommand.Execute();
				return true;
			}
			if (item.ItemId == Resource.Id.menu_item_sort)
			{
				ViewModel.SortCmd.Execute();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
