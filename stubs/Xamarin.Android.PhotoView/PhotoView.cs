// Stand-in for ImageViews.Photo (Xamarin.Android.PhotoView): declarations only, for the Droid
// code's compile; nothing here runs.
using Android.Content;
using Android.Widget;

namespace ImageViews.Photo
{
    public class PhotoView : ImageView
    {
        public PhotoView(Context context) : base(context) { }
    }

    public class PhotoViewAttacher : Java.Lang.Object
    {
        public PhotoViewAttacher(ImageView imageView) { }
        public void Update() { }
    }
}
