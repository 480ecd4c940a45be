// Plain stand-in for Unity Analytics: events are kept in a list and sent nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        public static readonly List<string> Sent = new List<string>();
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data = null) { Sent.Add(name); return AnalyticsResult.Ok; }
    }
}
