/*
 * Shows one selectable status option bound to a StatusItemViewModel: a title, a coloured
 * indicator, and a toggle image that shows only while the option is selected. DoInit finds the
 * views and rounds the indicator. BindData binds the text and feeds IsSelected into the virtual
 * property, which switches the image between Visible and Gone. It also sets the indicator
 * background from DotColorString through the converter registered as CircleColor. DoInit must run
 * before BindData, because every binding target is a field it assigns.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

using DorraVex.Core.Converters;
using DorraVex.Core.ViewModels.Statuses;
using DorraVex.Droid.Extensions;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class SelectableStatusItemViewHolder : CardViewHolder
    {
        private View statusIndicatorView;
        private TextView textView;
        private bool isSelected;

        protected ImageView ImageView { get; private set; }

        public SelectableStatusItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                // Repeated values return early. Since the field starts false, an initial false
                // leaves the image at its inflated visibility.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                if (isSelected)
                {
                    ImageView.Visibility = ViewStates.Visible;
                }
                else
                {
                    ImageView.Visibility = ViewStates.Gone;
                }
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            textView = view.FindViewById<TextView>(Resource.Id.tv_title);
            ImageView = view.FindViewById<ImageView>(Resource.Id.iv_image_toggle);
            statusIndicatorView = view.FindViewById<View>(Resource.Id.rview_status_indicator);

            // Uses a larger corner size than the other indicators in these holders.
            var cornerSize = Android.App.Application.Context.DpToPx(10.5f);
            this.statusIndicatorView.SetRoundedCorners(cornerSize);
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<SelectableStatusItemViewHolder, StatusItemViewModel>();

            bindingSet.Bind(textView)
                .For(v => v.Text)
                .To(vm => vm.Text);

            bindingSet.Bind(this)
                .For(v => v.IsSelected)
                .To(vm => vm.IsSelected);


            bindingSet.Bind(statusIndicatorView)
                .For(v => v.Background)
                .To(vm => vm.DotColorString)
                .WithConversion("CircleColor", null);

            bindingSet.Apply();
        }
    }
}
