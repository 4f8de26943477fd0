// Stand-in for Android.App (Mono.Android): declarations only, for the Droid code's compile.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Application : ContextWrapper
    {
        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public static Context Context => null;
        public static System.Threading.SynchronizationContext SynchronizationContext => null;
        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Window Window => null;
        public string Title { get; set; }
        public bool IsFinishing => false;
        public bool IsDestroyed => false;
        public Context BaseContext => null;
        public View FindViewById(int id) => null;
        public virtual MenuInflater MenuInflater => null;
        public ScreenOrientation RequestedOrientation { get; set; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
        public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void SetContentView(int layoutResID) { }
        public virtual T FindViewById<T>(int id) where T : View => null;
        public virtual void Finish() { }
        public void RunOnUiThread(Action action) { }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) { }
        public Dialog(Context context, int themeResId) { }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected Dialog(Context context, bool cancelable, EventHandler cancelHandler) { }
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) { }
        public Context Context => null;
        public Window Window => null;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void SetContentView(int layoutResID) { }
        public virtual void SetContentView(View view) { }
        public T FindViewById<T>(int id) where T : View => null;
        public View FindViewById(int id) => null;
        public virtual void Show() { }
        public virtual void Dismiss() { }
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder SetMessage(string message) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
            public AlertDialog Show() => null;
        }
    }

    public class DialogClickEventArgs : EventArgs { }

    public class DatePickerDialog : Dialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context) { }
        public DatePickerDialog(Context context, int themeResId, EventHandler<DateSetEventArgs> listener, int year, int monthOfYear, int dayOfMonth) : base(context) { }

        public class DateSetEventArgs : EventArgs
        {
            public DateTime Date => default;
        }
    }
}
