// Stand-in for Bumptech.Glide (Xamarin.Android.Glide): declarations only, for the Droid code's
// compile; nothing here runs.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;

namespace Bumptech.Glide
{
    /// <summary>
    /// With gives null in this stub, so a chained Load or Into call would throw
    /// NullReferenceException; Glide itself returns the RequestManager for the context.
    /// </summary>
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => null;
    }

    public class RequestManager : Java.Lang.Object
    {
        public virtual RequestBuilder Load(string @string) => null;
        public virtual RequestBuilder AsBitmap() => null;
    }

    public class RequestBuilder : Java.Lang.Object
    {
        public virtual RequestBuilder Load(string @string) => this;
        public virtual RequestBuilder Load(byte[] model) => this;
        public virtual RequestBuilder Apply(Request.BaseRequestOptions requestOptions) => this;
        public virtual RequestBuilder Placeholder(Drawable drawable) => this;
        public virtual RequestBuilder AddListener(Request.IRequestListener requestListener) => this;
        /// <summary>
        /// Into gives null here, where Glide returns the target it loads into.
        /// </summary>
        public virtual Request.Target.ITarget Into(ImageView view) => null;
    }
}

namespace Bumptech.Glide.Request
{
    public abstract class BaseRequestOptions : Java.Lang.Object
    {
        public BaseRequestOptions DontAnimate_T() => this;
    }

    public class RequestOptions : BaseRequestOptions
    {
        public RequestOptions FitCenter() => this;
        public RequestOptions CenterInside() => this;
        public RequestOptions DontAnimate() => this;
        public RequestOptions Override(int size) => this;
        public RequestOptions Placeholder(Drawable drawable) => this;
        public RequestOptions Format(Load.DecodeFormat format) => this;
    }

    public interface IRequestListener : IJavaObject
    {
        bool OnLoadFailed(Load.Engine.GlideException p0, Java.Lang.Object p1, Target.ITarget p2, bool p3);
        bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Target.ITarget p2, Load.DataSource p3, bool p4);
    }
}

namespace Bumptech.Glide.Request.Target
{
    public interface ITarget : IJavaObject { }
}

namespace Bumptech.Glide.Load
{
    public sealed class DecodeFormat : Java.Lang.Object
    {
        public static DecodeFormat PreferArgb8888 => null;
    }

    public sealed class DataSource : Java.Lang.Object { }
}

namespace Bumptech.Glide.Load.Engine
{
    public sealed class GlideException : Java.Lang.Exception { }
}

namespace Bumptech.Glide.Utils
{
    // The Droid code imports this namespace and uses none of its types.
    public sealed class Util : Java.Lang.Object { }
}
