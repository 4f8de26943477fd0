/*
 * Base for segment-style options whose look depends on two bound flags, selected and enabled. Both
 * setters store their flag and call SetViewState, which picks the background drawable and the text
 * colour; selecting also lifts the item above its siblings. RoomCounterItemViewHolder builds on
 * it.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Droid.Utils;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class SelectableViewHolder : CardViewHolder
    {
        protected TextView textView;
        protected bool isSelected;
        protected bool isEnabled;

        public SelectableViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                SetViewState();
            }
        }

        /// <summary>
        /// Selecting raises the item to Z 100 and brings it to the front, so it draws over
        /// neighbouring items; deselecting drops Z back to 0.
        /// </summary>
        public virtual bool IsSelected
        {
            get => isSelected;
            set
            {
                if (value)
                {
                    ItemView.BringToFront();
                    ItemView.SetZ(100f);
                }
                else
                {
                    ItemView.SetZ(0);
                }
                    
                isSelected = value;
                SetViewState();
            }
        }

        public View View { get; private set; }

        protected override void DoInit(View view)
        {
            // Stored so subclasses can bind to the whole item, as RoomCounterItemViewHolder does
            // for clicks.
            View = view;
            base.DoInit(view);

            textView = view.FindViewById<TextView>(Resource.Id.textView);
        }

        protected void SetViewState()
        {
            // The background depends only on selection; the enabled flag affects only the text
            // colour.
            var id = isSelected ? Resource.Drawable.segment_pressed : Resource.Drawable.segment;
            ItemView.SetBackgroundResource(id);
            // For colour, disabled wins over selected: a selected, disabled item gets the pressed
            // background but grey text.
            if (!IsEnabled)
            {
                var color1 = ResourceUtils.GetColor(Resource.Color.text_grey);
                textView.SetTextColor(color1);
                return;
            }
            var color = ResourceUtils.GetColor(IsSelected ? Resource.Color.blue : Resource.Color.text_black);
            textView.SetTextColor(color);
        }

        public override void BindData()
        {
            base.BindData();

            var set = this.CreateBindingSet<SelectableViewHolder, SelectableFeedItemViewModel>();

            set.Bind(textView).For(v => v.Text).To(vm => vm.Text);
            set.Bind(this).For(v => v.IsSelected).To(vm => vm.IsSelected);
            set.Bind(this).For(v => v.IsEnabled).To(vm => vm.IsEnabled);

            set.Apply();
        }
    }
}
