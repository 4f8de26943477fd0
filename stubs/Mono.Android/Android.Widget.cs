// Stand-in for Android.Widget (Mono.Android): declarations only, for the Droid code's compile;
// nothing here runs.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// TextChanged, AfterTextChanged and EditorAction are never raised in this stub, while
    /// Android's TextView raises them as the user edits the text or presses an editor action key.
    /// </summary>
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text { get; set; }
        public ICharSequence TextFormatted { get; set; }
        public string Hint { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }
        /// <summary>
        /// This is an empty body here; Android's TextView redraws its text in the given color.
        /// </summary>
        public virtual void SetTextColor(Color color) { }
        public void SetAllCaps(bool allCaps) { }
        public virtual void SetTypeface(Typeface tf, TypefaceStyle style) { }
        public void AddTextChangedListener(ITextWatcher watcher) { }
        public void RemoveTextChangedListener(ITextWatcher watcher) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public class EditorActionEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            /// <summary>
            /// ActionId always returns the enum's default value in this stub; Android reports the
            /// IME action that was triggered.
            /// </summary>
            public Views.InputMethods.ImeAction ActionId => default;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetSelection(int index) { }
        public virtual bool OnKeyPreIme([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        protected CompoundButton(Context context) : base(context) { }
        public virtual bool Checked { get; set; }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// IsChecked is always false here; Android reports the button's new checked state.
            /// </summary>
            public bool IsChecked => false;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void SetImageResource(int resId) { }
        public virtual void SetScaleType(ScaleType scaleType) { }
        public Matrix ImageMatrix { get; set; }
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            /// <summary>
            /// Center and CenterInside are null in this stub, while Android returns the matching
            /// ScaleType instances.
            /// </summary>
            public static ScaleType Center => null;
            public static ScaleType CenterInside => null;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public void Check(int id) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            /// <summary>
            /// CheckedId is always 0 here; Android gives the id of the checked radio button, or -1
            /// when the selection is cleared.
            /// </summary>
            public int CheckedId => 0;
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public sealed class Space : View
    {
        public Space(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public int Progress { get; set; }
        public int Max { get; set; }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public class ProgressChangedEventArgs : EventArgs
        {
        }
    }

    public class RatingBar : ProgressBar
    {
        public RatingBar(Context context) : base(context) { }
        public float Rating { get; set; }
        public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

        public class RatingBarChangeEventArgs : EventArgs
        {
            public float Rating => 0;
        }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { }
        public void SetOnQueryTextListener(IOnQueryTextListener listener) { }

        public interface IOnQueryTextListener : IJavaObject
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>
        /// MakeText gives null in this stub, unlike Android, which returns a Toast ready for Show.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => null;
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public virtual void Show() { }
    }

    public enum ToastLength
    {
        /// <summary>
        /// Only Short is declared here; Mono.Android also has Long.
        /// </summary>
        Short = 0,
    }
}
