// Stand-in for Microsoft.AppCenter, its Analytics and Crashes: events and errors are written to
// Trace instead of being sent.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
            => Trace.WriteLine($"[appcenter] started {string.Join(", ", services.Select(s => s.Name))}");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => Trace.WriteLine($"[analytics] {name} {Format(properties)}");

        internal static string Format(IDictionary<string, string> properties)
            => properties == null ? string.Empty : string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => Trace.WriteLine($"[crashes] {exception} {Analytics.Analytics.Format(properties)}");
    }
}
