// Stand-in for Android.Views and Android.Views.InputMethods (Mono.Android): declarations only,
// for the Droid code's compile; nothing here runs.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        Bottom = 80,
        CenterHorizontal = 1,
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16,
        AdjustPan = 32,
    }

    public enum Keycode
    {
        Back = 4,
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class MotionEvent : Java.Lang.Object
    {
        public float RawX => 0;
        public float RawY => 0;
        public MotionEventActions Action => default;
    }

    [Flags]
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { }
        public View(Context context, IAttributeSet attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => null;
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual bool Selected { get; set; }
        public int MeasuredWidth => 0;
        public int MeasuredHeight => 0;
        public float Rotation { get; set; }
        public string ContentDescription { get; set; }
        public Graphics.Drawables.Drawable Background { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public void SetZ(float z) { }
        public void BringToFront() { }
        public void ClearAnimation() { }
        public View FindViewById(int id) => null;
        public bool ClipToOutline { get; set; }
        public ViewOutlineProvider OutlineProvider { get; set; }
        public IViewParent Parent => null;
        /// <summary>
        /// Always null here, while Android searches this view and its descendants for the id.
        /// </summary>
        public T FindViewById<T>(int id) where T : View => null;
        public virtual void SetBackgroundColor(Color color) { }
        public virtual void SetBackgroundResource(int resid) { }
        public virtual void SetOnClickListener(IOnClickListener l) { }
        public virtual void SetOnTouchListener(IOnTouchListener l) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        /// <summary>
        /// Never runs the action and returns false, whereas Android's View.Post queues it on the UI
        /// thread and returns true once it is queued.
        /// </summary>
        public bool Post(Action action) => false;
        public void ClearFocus() { }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public class LongClickEventArgs : EventArgs
        {
        }

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public abstract class ViewGroup : View
    {
        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => 0;
        public View GetChildAt(int index) => null;
        public virtual void AddView(View child) { }
        public virtual void AddView(View child, int index) { }
        public virtual void RemoveView(View view) { }
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height) { }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public static LayoutInflater From(Context context) => null;
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView => null;
    }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu) { }
    }

    public abstract class OrientationEventListener : Java.Lang.Object
    {
        public const int OrientationUnknown = -1;
        protected OrientationEventListener(Context context) { }
        public abstract void OnOrientationChanged(int orientation);
        public virtual void Enable() { }
        public virtual void Disable() { }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public interface IOnScaleGestureListener : IJavaObject { }

        /// <summary>
        /// Fixed at 1 here, whereas Android reports the scale change of the current gesture event.
        /// </summary>
        public float ScaleFactor => 1;

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
        }
    }

    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        public abstract void GetOutline(View view, Outline outline);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Search = 3,
    }
}
