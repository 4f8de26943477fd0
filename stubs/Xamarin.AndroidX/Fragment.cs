// Stand-in for AndroidX.Fragment.App and AndroidX.Core (Xamarin.AndroidX.Fragment, .Core):
// declarations only, for the Droid code's compile; nothing here runs.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentActivity Activity => null;
        public Context Context => null;
        public Android.Content.Res.Resources Resources => null;
        public FragmentManager FragmentManager => null;
        public bool HasOptionsMenu { get; set; }
        public bool IsMenuVisible => false;
        /// <summary>
        /// RequireContext gives null in this stub; AndroidX returns the attached context and throws
        /// IllegalStateException when the fragment is not attached.
        /// </summary>
        public Context RequireContext() => null;
        public void StartActivity(Intent intent) { }
        public View View => null;
        public FragmentManager ChildFragmentManager => null;
        public FragmentManager ParentFragmentManager => null;
        public Fragment ParentFragment => null;
        public bool IsVisible => false;
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void SetMenuVisibility(bool menuVisible) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
    }

    public class FragmentActivity : Activity
    {
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual FragmentManager SupportFragmentManager => null;
    }

    public abstract class FragmentManager : Java.Lang.Object
    {
        public virtual IList<Fragment> Fragments => null;
        public virtual int BackStackEntryCount => 0;
        public virtual Fragment FindFragmentByTag(string tag) => null;
        public virtual void PopBackStack() { }
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
    }

    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorResumeOnlyCurrentFragment = 1;
        protected FragmentStatePagerAdapter(FragmentManager fm) { }
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) { }
        public abstract Fragment GetItem(int position);
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => false;
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => 0;
        public static Drawable GetDrawable(Context context, int id) => null;
        /// <summary>
        /// CheckSelfPermission gives default, which is Permission.Granted (0), so every permission
        /// reads as granted, while Android reports the permission's real state. RequestPermissions
        /// above does nothing, so it never leads to a call of OnRequestPermissionsResult.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => default;
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static Typeface GetFont(Context context, int id) => null;
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => 0;
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
    }
}

namespace AndroidX.Core.View
{
    public sealed class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public const int BehaviorShowTransientBarsBySwipe = 2;
        public WindowInsetsControllerCompat(Window window, Android.Views.View view) { }
        public int SystemBarsBehavior { get; set; }
        public void Hide(int types) { }
    }

    public sealed class WindowInsetsCompat : Java.Lang.Object
    {
        public static class Type
        {
            public static int StatusBars() => 1;
        }
    }
}
