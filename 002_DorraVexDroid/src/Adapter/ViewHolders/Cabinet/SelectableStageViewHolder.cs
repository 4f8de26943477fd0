/*
 * Binds one selectable deal stage card in a recycler list to its StageItemViewModel. DoInit looks
 * up the child views and rounds the status indicator. BindData then binds the texts, the title
 * visibility, the check image and the dot color. DoInit has to have run first, so that the fields
 * BindData uses are set.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Cabinet.Deals;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Adapter.ViewHolders.Cabinet
{
    public class SelectableStageViewHolder : CardViewHolder
    {
        private View _statusIndicatorView;
        private TextView _textView;

        private TextView _titleTextView;
        private FrameLayout _titleLayout;
        protected ImageView _imageView { get; private set; }

        public SelectableStageViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        private bool isSelected;
        /// <summary>
        /// True shows the image and false hides it as Gone, so it takes no layout space. Assigning
        /// the current value does nothing. The setter relies on DoInit having already found
        /// _imageView.
        /// </summary>
        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                    return;

                isSelected = value;
                if (isSelected)
                    _imageView.Visibility = ViewStates.Visible;
                else
                    _imageView.Visibility = ViewStates.Gone;
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            _textView = view.FindViewById<TextView>(Resource.Id.item_cabinet_deals_stage_selectable_textView);

            _titleTextView = view.FindViewById<TextView>(Resource.Id.item_cabinet_deals_stage_selectable_titleTextView);
            _titleLayout = view.FindViewById<FrameLayout>(Resource.Id.item_cabinet_deals_stage_selectable_titleLayout);

            _imageView = view.FindViewById<ImageView>(Resource.Id.item_cabinet_deals_stage_selectable_imageView);

            _statusIndicatorView = view.FindViewById<View>(Resource.Id.item_cabinet_deals_stage_selectable_circleView);

            // The 12.5 dp radius is converted to pixels for the device's screen density before the
            // indicator's corners are rounded.
            var radius = Android.App.Application.Context.DpToPx(12.5f);
            _statusIndicatorView.SetRoundedCorners(radius);
        }


        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<SelectableStageViewHolder, StageItemViewModel>();

            // texts
            bindingSet.Bind(_textView).For(v => v.Text).To(vm => vm.Text);
            bindingSet.Bind(_titleTextView).For(v => v.Text).To(vm => vm.Title);
            // The title layout is shown only while the view model reports IsTitled.
            bindingSet.Bind(_titleLayout).For(v => v.BindVisible()).To(vm => vm.IsTitled);

            // image
            bindingSet.Bind(_imageView).For(v => v.BindVisible()).To(vm => vm.IsSelected);

            // Status
            bindingSet.Bind(_statusIndicatorView).For(v => v.Background).To(vm => vm.DotColorString).WithConversion("CircleColor", null);
            // The dot color string passes through the CircleColor converter to become the
            // indicator background. None of the bindings take effect until Apply runs.
            bindingSet.Apply();
        }
    }
}
