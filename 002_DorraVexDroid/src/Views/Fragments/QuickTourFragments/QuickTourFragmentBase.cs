/*
 * Shared base for quick tour pages. After the base view setup, it looks up one image view and two
 * text views by ids that subclasses supply through virtual properties, and it sets the image
 * resource. DoBind then binds the two text views to the view model's Title and Description.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.QuickTour;
using DorraVex.Droid.Views.Fragments.Abstractions;

namespace DorraVex.Droid.Views.Fragments.QuickTourFragments
{
    public class QuickTourFragmentBase<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : QuickTourItemViewModel
    {
        private ImageView quickTourImageView;
        private TextView quickTourTitleTextView;
        private TextView quickTourDescriptionTextView;

        public QuickTourFragmentBase(int resourceId) : base(resourceId)
        {
        }
        
        /// <summary>
        /// These default to 0 unless a subclass overrides them. With id 0, FindViewById finds no
        /// view, and the image call in DoOnViewCreated then has nothing to act on.
        /// </summary>
        public virtual int ImageViewId { get; }
        public virtual int ImageResourceId { get; }
        public virtual int TitleTextViewId { get; }
        public virtual int DesctiptionTextViewId { get; }

        protected override void DoOnViewCreated(View view, Bundle savedInstanceState)
        {
            base.DoOnViewCreated(view, savedInstanceState);
            quickTourImageView = view.FindViewById<ImageView>(ImageViewId);
            quickTourTitleTextView = view.FindViewById<TextView>(TitleTextViewId);
            quickTourDescriptionTextView = view.FindViewById<TextView>(DesctiptionTextViewId);
            quickTourImageView.SetImageResource(ImageResourceId);
        }

        protected override void DoBind()
        {
            base.DoBind();
            
            // The binding set is typed to this generic base, so the same title and description
            // bindings work for any QuickTourItemViewModel subclass.
            using var set = this.CreateBindingSet<QuickTourFragmentBase<TViewModel>, TViewModel>();

            set.Bind(quickTourTitleTextView).For(v => v.Text).To(vm => vm.Title);
            set.Bind(quickTourDescriptionTextView).For(v => v.Text).To(vm => vm.Description);
        }
    }
}
