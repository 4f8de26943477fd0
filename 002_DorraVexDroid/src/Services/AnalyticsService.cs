using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using DorraVex.Core.Services.Analytics;

namespace DorraVex.Droid.Services
{
    /// <summary>
    /// Sends the app's events to App Center Analytics, which MainApplication starts.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        public void Report(string eventName)
        {
            Analytics.TrackEvent(eventName);
        }

        public void Report(string eventName, Dictionary<string, string> parameters)
        {
            Analytics.TrackEvent(eventName, parameters);
        }
    }
}
