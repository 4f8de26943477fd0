// Stand-in for FFImageLoading (Xamarin.FFImageLoading, Xamarin.FFImageLoading.Cross):
// declarations only, for the Droid code's compile; nothing here runs.
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace FFImageLoading
{
    public interface IImageService
    {
        Work.TaskParameter LoadUrl(string url);
    }

    public static class ImageService
    {
        public static IImageService Instance => null;
    }

    public static class TaskParameterPlatformExtensions
    {
        public static Work.IScheduledWork Into(this Work.TaskParameter parameters, ImageView imageView) => null;
    }
}

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
    }

    public interface IScheduledWork
    {
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : ImageView
    {
        public ImageViewAsync(Context context) : base(context) { }
    }
}

namespace FFImageLoading.Extensions
{
    // The Droid code imports this namespace and uses none of its types.
    public static class UnitsExtensions
    {
    }
}

namespace FFImageLoading.Cross
{
    public class MvxCachedImageView : FFImageLoading.Views.ImageViewAsync
    {
        public MvxCachedImageView(Context context) : base(context) { }
    }
}
