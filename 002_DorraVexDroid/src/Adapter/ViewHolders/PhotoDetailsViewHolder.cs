/*
 * Shows one zoomable photo page bound to a PhotoDetailsItemViewModel. BindData binds the view
 * model's Url and Rotate, by name, to this holder's own ImageUrl and Rotate setters, so those
 * setters are the binding targets rather than the views. ImageUrl loads the picture with Glide
 * into the PhotoView. Rotate turns the surrounding frame, and turns it back using the ratio that
 * DoInit recorded from the layout.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load;
using Bumptech.Glide.Request;
using ImageViews.Photo;
using DorraVex.Core.ViewModels.Photos;
using Xamarin.Essentials;
using XAndroidX = AndroidX;

namespace DorraVex.Droid.Adapter.ViewHolders
{
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public class PhotoDetailsViewHolder : CardViewHolder
    {
        private PhotoView imageView;
        private FrameLayout rotationView;
        /// <summary>
        /// Holds the frame's ratio as inflated. DoInit reads it once, before any Rotate call can
        /// overwrite it with 1:1. It is null if the frame's layout parameters are not
        /// ConstraintLayout ones.
        /// </summary>
        private string originalRatio;
        private ScaleGestureDetector scaleGestureDetector;

        public PhotoDetailsViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        public string ImageUrl
        {
            set
            {
                // A null URL leaves whatever the PhotoView already shows.
                if (value == null)
                {
                    return;
                }

                // The load is posted to the main thread, where Glide expects Into to be called.
                // FitCenter scales the whole picture into the view, and PreferArgb8888 asks for
                // full-colour decoding.
                MainThread.BeginInvokeOnMainThread(() => Glide.With(imageView.Context)
                                                              .Load(value)
                                                              .Apply(new RequestOptions()
                                                                         .FitCenter()
                                                                         .Format(DecodeFormat.PreferArgb8888)
                                                                         .Override(int.MinValue))
                                                              .Into(imageView));
            }
        }

        /// <summary>
        /// True turns the frame; false restores the layout's ratio and an unrotated frame on a reused holder.
        /// </summary>
        public bool Rotate
        {
            set
            {
                if (value)
                {
                    (rotationView.LayoutParameters as XAndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams).DimensionRatio = "1:1";
                    rotationView.Rotation = 90;
                }
                else
                {
                    if (rotationView.LayoutParameters is XAndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams layoutParams)
                    {
                        layoutParams.DimensionRatio = originalRatio;
                    }
                    rotationView.Rotation = 0;
                }
            }
        }

        protected override void DoInit(View view)
        {
            base.DoInit(view);
            imageView = view.FindViewById<PhotoView>(Resource.Id.iv_image_toggle);
            rotationView = view.FindViewById<FrameLayout>(Resource.Id.rotation_view);
            originalRatio = (rotationView.LayoutParameters as XAndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams)?.DimensionRatio;
        }

        public override void BindData()
        {
            base.BindData();

            var bindingSet = this.CreateBindingSet<PhotoDetailsViewHolder, PhotoDetailsItemViewModel>();

            // The targets are given as strings, so renaming ImageUrl or Rotate breaks these
            // bindings without a compile error.
            bindingSet.Bind(this)
                      .For("ImageUrl")
                      .To(vm => vm.Url);

            bindingSet.Bind(this)
                      .For("Rotate")
                      .To(vm => vm.Rotate);

            bindingSet.Apply();
        }
    }
}
