/*
 * Draws the expand arrow of an FAQ list card. DoInit finds the arrow image. BindData then binds
 * the view model's IsExpanded to this holder's IsExpanded property, whose setter swaps the arrow
 * between up and down.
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

namespace DorraVex.Droid.Adapter.ViewHolders.FAQ
{
    public class FAQItemViewHolder : CardViewHolder
    {
        #region Controls

        private ImageView expandImageView;
        private bool isExpanded;
        #endregion

        #region Property

        /// <summary>
        /// The setter stores the flag and then picks the icon: true shows ic_arrow_up and false
        /// shows ic_arrow_down. It uses expandImageView from DoInit, so it must not run before
        /// DoInit.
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

        public FAQItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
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

            var set = this.CreateBindingSet<FAQItemViewHolder, FAQItemViewModel>();

            set.Bind(this).For(v => v.IsExpanded).To(vm => vm.IsExpanded);

            set.Apply();
        }
    }
}
