// Stand-in for Unity Analytics (namespace UnityEngine.Analytics): events are written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static bool deviceStatsEnabled { get; set; }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("Unity Analytics: user id " + userId);
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        /// <summary>
        /// Only logs and always returns Ok; Unity sends the event and may return errors.
        /// </summary>
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            Debug.Log("Unity Analytics event: " + eventName + " {" + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
