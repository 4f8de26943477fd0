// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res (Mono.Android):
// declarations only, for the Droid code's compile; nothing here runs.
using System;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual Context ApplicationContext => null;
        public virtual Res.Resources Resources => null;
        public virtual string PackageName => null;
        public virtual ContentResolver ContentResolver => null;
        public virtual void StartActivity(Intent intent) { }
        public virtual PM.PackageManager PackageManager => null;
        public Graphics.Color GetColor(int id) => default;
        public Drawable GetDrawable(int id) => null;
        public string GetString(int resId) => null;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ContentResolver : Java.Lang.Object { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public Intent() { }
        public Intent(string action) { }
        public Intent(string action, Android.Net.Uri uri) { }
        public Bundle Extras => null;
        public string Action => null;
        public Intent SetData(Android.Net.Uri data) => this;
        public Intent SetFlags(ActivityFlags flags) => this;
        public Intent AddFlags(ActivityFlags flags) => this;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 268435456,
    }

    public class ActivityNotFoundException : Java.Lang.Exception { }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, string cls) { }
    }

    public class IntentSender : Java.Lang.Object
    {
        public class SendIntentException : Java.Lang.Exception { }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
    }
}

namespace Android.Content.PM
{
    public abstract class PackageManager : Java.Lang.Object
    {
        public abstract void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags);
    }

    public enum ComponentEnabledState
    {
        Default = 0,
        Enabled = 1,
        Disabled = 2,
    }

    [Flags]
    public enum ComponentEnableOption
    {
        DontKillApp = 1,
    }

    public enum Permission
    {
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1,
        SensorPortrait = 7,
        ReverseLandscape = 8,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public virtual Util.DisplayMetrics DisplayMetrics => null;
        public Graphics.Color GetColor(int id) => default;
        public string GetResourceEntryName(int resid) => null;
        public int GetDimensionPixelSize(int id) => 0;

        public class Theme : Java.Lang.Object { }
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; }
    }

    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2,
    }
}
