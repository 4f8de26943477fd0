// Stand-in for Android.Util, Android.Webkit and Android.Animation (Mono.Android): declarations
// only, for the Droid code's compile; nothing here runs.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject { }

    public static class Base64
    {
        public static byte[] Decode(string str, Base64Flags flags) => null;
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebSettings Settings => null;
        public virtual void LoadUrl(string url) { }
        public virtual void LoadData(string data, string mimeType, string encoding) { }
        public virtual void EvaluateJavascript(string script, IValueCallback resultCallback) { }
        public virtual void Reload() { }
        public virtual void SetInitialScale(int scaleInPercent) { }
        public virtual bool ZoomBy(float zoomFactor) => false;
        public float Scale => 1;
        public string Title => null;
        public int ContentHeight => 0;
        public virtual void SetWebViewClient(WebViewClient client) { }
        public virtual void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
    }

    public interface IValueCallback : IJavaObject { }

    public abstract class WebSettings : Java.Lang.Object
    {
        public abstract bool JavaScriptEnabled { get; set; }
        public abstract bool BuiltInZoomControls { get; set; }
        public abstract void SetSupportZoom(bool support);
        public abstract bool DomStorageEnabled { get; set; }
        public abstract bool AllowContentAccess { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void DoUpdateVisitedHistory(WebView view, string url, bool isReload) { }
    }
}

namespace Android.Animation
{
    public class ValueAnimator : Java.Lang.Object
    {
        public static ValueAnimator OfInt(params int[] values) => null;
        public Java.Lang.Object AnimatedValue => null;
        public virtual ValueAnimator SetDuration(long duration) => this;
        public virtual void Start() { }
        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public class AnimatorUpdateEventArgs : EventArgs
        {
        }
    }
}
