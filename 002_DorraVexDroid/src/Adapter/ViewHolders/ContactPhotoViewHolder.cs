/*
 * Shows a contact photo in a zoomable PhotoView placed inside a frame that can be turned sideways.
 * DoInit finds both views and saves the frame's layout ratio and rotation. The Rotate setter uses
 * these saved values to undo a turn. BindData links the write-only ImageUrl and Rotate properties
 * to the item view model's Url and Rotate. Both setters rely on the fields DoInit fills.
 */
using DorraVex.Core.ViewModels.Contacts;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using DorraVex.Droid.Adapter.ViewHolders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Widget;
using ImageViews.Photo;
using Xamarin.Essentials;
using Bumptech.Glide.Load;
using Bumptech.Glide.Utils;
using Bumptech.Glide.Request;
using Bumptech.Glide;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    public class ContactPhotoViewHolder : CardViewHolder
    {
        #region Fields

        private PhotoView imageView;
        private FrameLayout rotationView;
        /// <summary>
        /// Saved from the layout so that a false Rotate restores the frame exactly.
        /// </summary>
        private string defaultDimensionRatio;
        private float defaultRotation;

        #endregion

        #region Constructors

        public ContactPhotoViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context) { }

        #endregion

        #region Init

        public string ImageUrl
        {
            set
            {
                // A null URL leaves the current image in place.
                if (value == null)
                {
                    return;
                }

                // The load is queued on the main thread, fit inside the view and decoded as
                // ARGB_8888. int.MinValue is Glide's original-size marker, so the image is not
                // downscaled to the view size.
                MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Glide.With(imageView.Context).Load(value).Apply(
                            new RequestOptions().FitCenter().Format(DecodeFormat.PreferArgb8888)
                                .Override(int.MinValue)
                            ).Into(imageView);
                    });
            }
        }

        public bool Rotate
        {
            set
            {
                // A false value restores the frame's ratio and rotation from the layout.
                if (value)
                {
                    ((rotationView.LayoutParameters) as ConstraintLayout.LayoutParams).DimensionRatio = "1:1";
                    // A square frame turned 90 degrees covers the same bounds, so the rotated
                    // photo stays inside its slot.
                    rotationView.Rotation = 90;
                }
                else
                {
                    ((rotationView.LayoutParameters) as ConstraintLayout.LayoutParams).DimensionRatio = defaultDimensionRatio;
                    rotationView.Rotation = defaultRotation;
                }
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);

            imageView = view.FindViewById<PhotoView>(Resource.Id.contactImageView);
            rotationView = view.FindViewById<FrameLayout>(Resource.Id.contactImageViewFrame);
            defaultDimensionRatio = ((rotationView.LayoutParameters) as ConstraintLayout.LayoutParams).DimensionRatio;
            defaultRotation = rotationView.Rotation;
        }

        #endregion

        #region Public Methods

        public override void BindData()
        {
            base.BindData();

            // Property names are bound as strings, so they must stay in step with ImageUrl and
            // Rotate.
            var bindingSet = this.CreateBindingSet<ContactPhotoViewHolder, ContactPhotoItemViewModel>();

            bindingSet.Bind(this).For("ImageUrl").To(vm => vm.Url);
            bindingSet.Bind(this).For("Rotate").To(vm => vm.Rotate);

            // The bindings take effect only once Apply runs.
            bindingSet.Apply();
        }

        #endregion
    }
}
