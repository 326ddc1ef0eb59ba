/*
 * Defines the contract every analytics backend implements as a MonoBehaviour, so AnalyticsManager
 * can hold several in a serialized array and forward the same calls to each of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriraRen.Skeleton.Analytics.Abstract
{
    public abstract class AbstractAnalyticsProvider : MonoBehaviour
    {
        public abstract void Init();
        public abstract void LogEvent(string a_eventName);
        public abstract void LogEvent(string a_eventName, Dictionary<string, object> a_parameters);
        public abstract void LogEvent(PredefinedEvent a_eventType, Dictionary<string, object> a_parameters);
        public abstract void SetUserProperty(string a_userPropertyName, string a_userPropertyValue);
        public abstract void UpdateScreen(string a_screenName, string a_screenArea, bool a_logChange = false);
    }
}
