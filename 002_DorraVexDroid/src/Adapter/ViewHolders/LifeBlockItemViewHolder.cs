/*
 * Renders one residential complex card: the image, developer, name, minimum price, completion
 * type, area, nearest subway station with its distance and movement type, and the count in sale.
 * DoInit looks up all the views. BindData binds them to a LifeComplexItemViewModel, sends taps on
 * the card to ClickCommand, and feeds MovementTypeName into MoveTypeIcon to pick the transport
 * icon. The subway and transport views are shown or hidden together from BindedToMetro.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.SearchResults;
using AndroidX.CardView.Widget;
using FFImageLoading.Cross;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class LifeBlockItemViewHolder : CardViewHolder
    {
        TextView developerLabel;
        TextView lifeComplexNameLabel;
        TextView deliveryDateLabel;
        TextView regionLabel;
        TextView subwayLabel;
        TextView subwayDistanceLabel;
        TextView minPrice;
        TextView subwayDistanceUnitsLabel;
        TextView countLabel;
        MvxCachedImageView imageView;
        CardView cardView;
        ImageView transportIcon;
        ImageView metroIcon;


        private string _moveTypeIcon;
        /// <summary>
        /// BindData binds this property by name to MovementTypeName, so renaming it breaks that
        /// binding without a compile error.
        /// </summary>
        public string MoveTypeIcon
        {
            get
            {
                return _moveTypeIcon;
            }
            set
            {
                // Only the icon image changes. Text containing the first substring sets the
                // walking icon. The second check runs regardless, so text matching both ends with
                // the transport icon, and text matching neither leaves the previous image in
                // place.
                if (value.Contains("пешком"))
                {
                    transportIcon.SetImageResource(Resource.Drawable.walking_minutes);
                }
                if (value.Contains("на"))
                {
                    transportIcon.SetImageResource(Resource.Drawable.transport);
                }

            }
        }

        public LifeBlockItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        /// <summary>
        /// Assigns every view field used by BindData and by the MoveTypeIcon setter, so it must run
        /// before either of them.
        /// </summary>
        protected override void DoInit(View view)
        {
            base.DoInit(view);

            imageView = view.FindViewById<MvxCachedImageView>(Resource.Id.life_block_item_image_view);
            developerLabel = view.FindViewById<TextView>(Resource.Id.developer_title_label);
            minPrice = view.FindViewById<TextView>(Resource.Id.min_price_label);
            lifeComplexNameLabel = view.FindViewById<TextView>(Resource.Id.life_complex_title_label);

            deliveryDateLabel = view.FindViewById<TextView>(Resource.Id.complex_status);
            regionLabel = view.FindViewById<TextView>(Resource.Id.regionLabel);
            subwayLabel = view.FindViewById<TextView>(Resource.Id.subwayLabel);
            subwayDistanceLabel = view.FindViewById<TextView>(Resource.Id.subwayDistanceLabel);
            subwayDistanceUnitsLabel = view.FindViewById<TextView>(Resource.Id.subwayDistanceUnitsLabel);

            cardView = view.FindViewById<CardView>(Resource.Id.cardview);
            countLabel = view.FindViewById<TextView>(Resource.Id.count_label);
            transportIcon = view.FindViewById<ImageView>(Resource.Id.transportIcon);
            metroIcon = view.FindViewById<ImageView>(Resource.Id.metroIcon);
        }

        public override void BindData()
        {
            base.BindData();
            
            var set = this.CreateBindingSet<LifeBlockItemViewHolder, LifeComplexItemViewModel>();

            // The target is named by a string, so the name has to match a binding target
            // registered for MvxCachedImageView.
            set.Bind(imageView).For("ImageViewAsyncUrl").To(vm => vm.Image);
            // A binding without For uses the view's default target, which for a TextView is its
            // Text.
            set.Bind(developerLabel).To(vm => vm.DeveloperHeader);
            set.Bind(minPrice).To(vm => vm.CostMin);
            set.Bind(lifeComplexNameLabel).To(vm => vm.ComplexTitle);
            
            set.Bind(deliveryDateLabel).To(vm => vm.CompletionType);
            set.Bind(regionLabel).To(vm => vm.AreaName);
            set.Bind(subwayLabel).To(vm => vm.SubwayStationName);
            set.Bind(subwayDistanceLabel).To(vm => vm.SubwayDistancePresentation);
            set.Bind(subwayDistanceUnitsLabel).To(vm => vm.MovementTypeName);

            set.Bind(countLabel).To(vm => vm.CountInSale);
            set.Bind(cardView).For(v => v.BindClick()).To(vm => vm.ClickCommand);
            
            // This binds to the holder itself, so the MoveTypeIcon setter runs each time
            // MovementTypeName changes and swaps the transport icon; the same value also appears
            // as text in subwayDistanceUnitsLabel.
            set.Bind(this).For("MoveTypeIcon").To(vm => vm.MovementTypeName);
            // The five subway views all follow BindedToMetro, so a complex not tied to the metro
            // hides its icons, station name and distance together.
            set.Bind(transportIcon).For(v => v.BindVisible()).To(vm => vm.BindedToMetro);
            set.Bind(metroIcon).For(v => v.BindVisible()).To(vm => vm.BindedToMetro);
            set.Bind(subwayDistanceLabel).For(v => v.BindVisible()).To(vm => vm.BindedToMetro);
            set.Bind(subwayDistanceUnitsLabel).For(v => v.BindVisible()).To(vm => vm.BindedToMetro);

            set.Bind(subwayLabel).For(v => v.BindVisible()).To(vm => vm.BindedToMetro);

            set.Apply();
        }
    }
}
