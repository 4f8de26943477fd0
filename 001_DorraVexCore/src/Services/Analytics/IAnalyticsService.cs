/*
 * Reports named analytics events, optionally with string key-value parameters.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Services.Analytics
{
    public interface IAnalyticsService
    {
        void Report(string eventName);
        void Report(string eventName, Dictionary<string, string> parameters);
    }
}
