// Stand-in for Android.Text, Android.Text.Method and Android.Text.Style (Mono.Android):
// declarations only, for the Droid code's compile; nothing here runs.
using System;
using Android.Graphics;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    public interface IEditable : ICharSequence
    {
        int Length();
        void Clear();
        IEditable Append(string text);
        IEditable Append(char text);
        IEditable Insert(int where, string text);
        IEditable Insert(int where, string text, int start, int end);
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }

    public class SpannableString : Java.Lang.Object, ICharSequence
    {
        public SpannableString(string source) { }
        /// <summary>
        /// Always 0 here, while Android's SpannableString returns the length of the source text.
        /// </summary>
        public int Length() => 0;
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }

    public static class TextUtils
    {
        public static ICharSequence ConcatFormatted(params ICharSequence[] text) => null;
    }

}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance => null;
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Color color) { }
    }

    public class StyleSpan : Java.Lang.Object
    {
        public StyleSpan(TypefaceStyle style) { }
    }
}
