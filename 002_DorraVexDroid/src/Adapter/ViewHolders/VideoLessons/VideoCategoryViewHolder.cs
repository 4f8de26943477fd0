/*
 * Draws the expand arrow of a video category list card. DoInit finds the arrow image. BindData
 * then binds the item's IsExpanded to this holder's IsExpanded, so each change in the item redraws
 * the arrow.
 */
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using FFImageLoading.Extensions;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.MortgageSection.FAQ;
using DorraVex.Core.ViewModels.VideoLessons;

namespace DorraVex.Droid.Adapter.ViewHolders.VideoLessons
{
    public class VideoCategoryViewHolder : CardViewHolder
    {
        #region Controls

        private ImageView expandImageView;
        #endregion

        #region Property

        private bool isExpanded;

        /// <summary>
        /// The setter keeps the bound value and maps it to an icon: true to ic_arrow_up, false to
        /// ic_arrow_down. DoInit must have found expandImageView before this runs.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                expandImageView.SetImageResource(value ? Resource.Drawable.ic_arrow_up : Resource.Drawable.ic_arrow_down);
            }
        }
        #endregion

        public VideoCategoryViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            expandImageView = view.FindViewById<ImageView>(Resource.Id.expandImageView);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<VideoCategoryViewHolder, VideoCategoryItem>();

            // The holder itself is the binding target, not a child view, so the setter above runs
            // on each change.
            set.Bind(this).For(v => v.IsExpanded).To(vm => vm.IsExpanded);

            set.Apply();
        }
    }
}
