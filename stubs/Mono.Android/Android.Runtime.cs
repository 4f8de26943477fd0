// Stand-in for Android.Runtime (Mono.Android): declarations only, for the Droid code's compile.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
    }

    public interface IJavaObject : IDisposable
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class JNIEnv
    {
        /// <summary>
        /// Always empty here, whereas Mono.Android copies the Java array's elements.
        /// </summary>
        public static T[] GetArray<T>(IntPtr array) => Array.Empty<T>();
        public static int GetArrayLength(IntPtr array) => 0;
        public static void CopyArray(IntPtr src, byte[] dest) { }
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => instance as T;
    }
}
