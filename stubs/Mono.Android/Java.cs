// Stand-in for the Java side of the Android platform (Mono.Android: Java.Lang, Java.Interop):
// declarations only, for the Droid code's compile; nothing here runs.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { }
        /// <summary>
        /// Handle is always IntPtr.Zero in this stub; in Mono.Android it is the JNI reference to
        /// the wrapped Java instance.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public static implicit operator Object(string value) => new String(value);
        public static explicit operator int(Object value) => 0;
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence : IJavaObject, System.Collections.Generic.IEnumerable<char>
    {
        System.Collections.Generic.IEnumerator<char> System.Collections.Generic.IEnumerable<char>.GetEnumerator() => ToString().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ToString().GetEnumerator();
    }

    public sealed class String : Object, ICharSequence
    {
        public String(string value) { }
    }

    public sealed class StringBuilder : Object
    {
        public StringBuilder Append(string value) => this;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
    }

    public class Exception : Throwable { }

    public class ClassCastException : Exception { }

}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { }
    }
}
