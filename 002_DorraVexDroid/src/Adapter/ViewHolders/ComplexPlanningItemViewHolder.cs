/*
 * Shows one planning card of a complex, bound to a ComplexItemViewModel, with a collapsible
 * section that lists its floor groups. DoInit finds the views, hides the section, sets the two
 * column titles, hooks three click listeners to ExpandAsync and prepares the nested floor-group
 * list. BindData then binds the image, the titles, FloorGroups and the card click. The open state
 * lives on the holder, while all content comes from the view model. The chain continues through
 * ComplexPlanningFloorGroupViewHolder down to ComplexPlanningFlatItemViewHolder.
 */
using System.Threading.Tasks;

using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;

using FFImageLoading.Cross;

using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using DorraVex.Core.Resources;
using DorraVex.Core.Services.Analytics;
using DorraVex.Core.ViewModels.SearchResults.Complex;
using DorraVex.Droid.Extensions;
using DorraVex.Droid.Platform.Listeners;
using DorraVex.Droid.Views.Controls;

using XAndroid = Android;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ComplexPlanningItemViewHolder : CardViewHolder
    {
        private readonly View view;

        /// <summary>
        /// Starts false, matching the section that DoInit hides. Only ExpandAsync changes it, and
        /// BindData leaves it as it is.
        /// </summary>
        private bool isExpanded;

        private MvxCachedImageView apartmentImageView;
        private TextView sizeTextView;
        private TextView priceTextView;
        private ImageView arrowImageView;
        private TextView floorTitleTextView;
        private TextView flatsTitleTextView;
        private ConstraintLayout flatsConstraintLayout;
        private CustomRecyclerView floorGroupsRecyclerView;
        private ConstraintLayout expandView;

        public ComplexPlanningItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            this.view = view;
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<ComplexPlanningItemViewHolder, ComplexItemViewModel>();
            bindingSet.Bind(apartmentImageView)
                .For("ImageViewAsyncUrl")
                .To(vm => vm.Image);

            bindingSet.Bind(priceTextView)
                .For(v => v.Text)
                .To(vm => vm.FlatsAndCostTitle);

            bindingSet.Bind(sizeTextView)
                .For(v => v.Text)
                .To(vm => vm.RoomTypeAndAreaTitle);

            // A tap on the card body runs ShowDetailsCommand. Taps on the views that have their
            // own listeners in DoInit go to those listeners instead.
            bindingSet.Bind(view)
                .For(v => v.BindClick())
                .To(vm => vm.ShowDetailsCommand);

            bindingSet.Bind(floorGroupsRecyclerView)
                .For(v => v.ItemsSource)
                .To(vm => vm.FloorGroups);

            bindingSet.Apply();
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            apartmentImageView = view.FindViewById<MvxCachedImageView>(Resource.Id.iv_apartment);
            sizeTextView = view.FindViewById<TextView>(Resource.Id.tv_size);
            priceTextView = view.FindViewById<TextView>(Resource.Id.tv_price);

            arrowImageView = view.FindViewById<ImageView>(Resource.Id.iv_arrow);
            floorTitleTextView = view.FindViewById<TextView>(Resource.Id.tv_floor_title);
            flatsTitleTextView = view.FindViewById<TextView>(Resource.Id.tv_flats_title);
            flatsConstraintLayout = view.FindViewById<ConstraintLayout>(Resource.Id.complex_floors_layout);
            // Starts collapsed so that it agrees with isExpanded being false. ExpandAsync is the
            // only other place that changes this visibility.
            flatsConstraintLayout.Visibility = ViewStates.Gone;
            expandView = view.FindViewById<ConstraintLayout>(Resource.Id.cl_expand_view);

            // The arrow, the expand area and the photo all toggle the section through the same
            // ExpandAsync. Because they handle their own clicks, a tap on the photo expands the
            // card rather than running ShowDetailsCommand.
            arrowImageView.SetOnClickListener(new ViewOnClickListener(ExpandAsync));
            expandView.SetOnClickListener(new ViewOnClickListener(ExpandAsync));
            apartmentImageView.SetOnClickListener(new ViewOnClickListener(ExpandAsync));

            // The column titles are fixed strings set once here, not bound.
            floorTitleTextView.Text = AppStrings.FloorString;
            flatsTitleTextView.Text = AppStrings.ApartmentsString;
            floorGroupsRecyclerView = view.FindViewById<CustomRecyclerView>(Resource.Id.rv_floor_groups);
            // The adapter and the template selector are in place before BindData assigns
            // FloorGroups as the items source. Each ComplexItemFloorGroupViewModel gets a
            // ComplexPlanningFloorGroupViewHolder inflated from complex_planning_floor_group_view.
            floorGroupsRecyclerView.Adapter = new RecycleViewBindableAdapter((IMvxAndroidBindingContext)BindingContext);
            floorGroupsRecyclerView.ItemTemplateSelector = new TemplateSelectors.TemplateSelector().AddElement<ComplexItemFloorGroupViewModel, ComplexPlanningFloorGroupViewHolder>(Resource.Layout.complex_planning_floor_group_view);
        }

        /// <summary>
        /// The clicked view argument is ignored, because every source toggles the same state. The
        /// first tap sets isExpanded to true, reports the event, shows ic_up_blue and makes the
        /// section Visible. The second tap sets it to false, reports nothing, shows ic_expand_more
        /// and sets the section to Gone. The work runs synchronously and the completed task is
        /// returned at once.
        /// </summary>
        private Task ExpandAsync(View imageView)
        {

            isExpanded = !isExpanded;
            if (isExpanded)
            {
                Mvx.IoCProvider.Resolve<IAnalyticsService>().Report("page_flatview_plannings_btn_ShowFlats");
            }
            int imageResource = isExpanded ? Resource.Drawable.ic_up_blue : Resource.Drawable.ic_expand_more;
            this.arrowImageView.SetImageResource(imageResource);
            this.flatsConstraintLayout.Visibility = isExpanded ? ViewStates.Visible : ViewStates.Gone;

            return Task.CompletedTask;
        }
    }
}
