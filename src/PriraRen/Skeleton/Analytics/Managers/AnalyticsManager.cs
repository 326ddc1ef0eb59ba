/*
 * Fans each analytics call out to a serialized list of providers and acts as a singleton boot
 * step. Init calls each provider's Init in array order and only then marks the boot finished.
 * Until then every API call returns without doing anything, so events sent earlier are dropped,
 * not queued. The static instance is set by Awake, or is created on first access as a new
 * GameObject carrying this component.
 */
using System.Collections.Generic;
using PriraRen.Skeleton.Analytics.Abstract;
using PriraRen.Skeleton.Analytics.Providers;
using UnityEngine;

namespace PriraRen.Skeleton.Analytics.Managers
{
    public class AnalyticsManager : AbstractBootInstance
    {
        /// <summary>
        /// Each instance's Awake overwrites this, so the most recently awakened manager is the one
        /// returned.
        /// </summary>
        private static AnalyticsManager s_wrapperInstance;
        
        [SerializeField] private AbstractAnalyticsProvider[] m_providers;
        
        private bool m_isInitComplete = false;
        
        /// <summary>
        /// Progress is not overridden, so it stays 0 even once this returns true.
        /// </summary>
        public override bool IsBootFinished => m_isInitComplete;

        /// <summary>
        /// AddComponent runs Awake on the new active GameObject, which already assigns
        /// s_wrapperInstance; the ?? assignment then stores that same object.
        /// </summary>
        public static AnalyticsManager Instance => s_wrapperInstance ?? (s_wrapperInstance = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>());

        void Awake()
        {            
            s_wrapperInstance = this;
        }

        /// <summary>
        /// If a provider's Init throws, the loop stops and the flag stays false, so every later API
        /// call keeps being dropped.
        /// </summary>
        public override void Init()
        {
            //Start each log provider
            foreach (var provider in m_providers)
            {
                provider.Init();
            }
            
            m_isInitComplete = true;
        }


        #region API Functions
        
        /// <summary>
        /// Each API method below follows one pattern: return silently before Init has completed,
        /// otherwise forward the arguments unchanged to every provider in array order.
        /// </summary>
        public void LogEvent(string a_eventName)
        {
            if (!m_isInitComplete)
            {
                return;
            }
            
            for (var i = 0; i < m_providers.Length; ++i)
            {
                m_providers[i].LogEvent(a_eventName);
            }
        }

        public void LogEvent(string a_eventName, Dictionary<string, object> a_eventParams)
        {
            if (!m_isInitComplete)
            {
                return;
            }
            
            for (var i = 0; i < m_providers.Length; ++i)
            {
                m_providers[i].LogEvent(a_eventName, a_eventParams);
            }
        }

        public void LogEvent(PredefinedEvent a_eventType, Dictionary<string, object> a_eventParams)
        {
            if (!m_isInitComplete)
            {
                return;
            }
            
            for (var i = 0; i < m_providers.Length; ++i)
            {
                m_providers[i].LogEvent(a_eventType, a_eventParams);
            }
        }

        public void SetUserProperty(string a_userPropertyName, string a_userPropertyValue)
        {
            if (!m_isInitComplete)
            {
                return;
            }
            
            for (var i = 0; i < m_providers.Length; ++i)
            {
                m_providers[i].SetUserProperty(a_userPropertyName, a_userPropertyValue);
            }
        }
        
        public void UpdateScreen(string a_screenName, string a_screenArea, bool a_logChange = false)
        {
            if (!m_isInitComplete)
            {
                return;
            }
            
            for (var i = 0; i < m_providers.Length; ++i)
            {
                m_providers[i].UpdateScreen(a_screenName, a_screenArea, a_logChange);
            }
        }
        
        
        #endregion


        #region Utility Functions
        
        /// <summary>
        /// Builds one tab-indented line per parameter with its value and runtime type; a null
        /// dictionary yields only the event name line.
        /// </summary>
        private void DebugLogEvents(string a_eventName, Dictionary<string, object> a_eventParams)
        {
            string paramMessage = string.Empty;
            if (a_eventParams!= null)
            {
                foreach (KeyValuePair<string, object> param in a_eventParams)
                {
                    paramMessage += "\t[" + param.Key + " : " + param.Value + " (" + param.Value.GetType() + ")]\n";
                }
            }
           
            Debug.Log("LogEvent() - '"+ a_eventName +"'\n" + paramMessage);
        }
        
        #endregion
    }
}
