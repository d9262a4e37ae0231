// Stand-in for Unity Analytics (UnityEngine.Analytics; nothing is sent): each custom event is kept
// in memory (Analytics.events, host hook for tests, cleared on EngineHost.resetting) and printed.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<(string name, Dictionary<string, object> parameters)> events = new List<(string, Dictionary<string, object>)>();

        static Analytics() { EngineHost.resetting += events.Clear; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var parameters = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add((customEventName, parameters));
            Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
