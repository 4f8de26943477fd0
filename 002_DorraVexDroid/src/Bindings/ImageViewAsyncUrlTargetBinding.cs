/*
 * One-way binding that loads an image URL into an ImageView through FFImageLoading's shared
 * ImageService.
 */
using Android.Widget;
using FFImageLoading;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace DorraVex.Droid.Bindings
{
    public class ImageViewAsyncUrlTargetBinding : MvxTargetBinding<ImageView, string>
    {
        public ImageViewAsyncUrlTargetBinding(ImageView target) : base(target)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValue(string value)
        {
            // Null or empty URLs are ignored, so the view keeps whatever image it already shows.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            ImageService.Instance.LoadUrl(value).Into(Target);
        }
    }
}
