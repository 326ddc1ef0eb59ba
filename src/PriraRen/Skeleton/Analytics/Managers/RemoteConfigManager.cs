/*
 * Seeds Firebase Remote Config with defaults from an inspector-set list, then fetches and
 * activates the remote values, marks boot as finished and raises ConfigLoaded with whether the
 * fetch succeeded. Init starts the InitialiseRemoteConfig coroutine. That coroutine runs
 * GrabRemoteConfig, which starts the fetch and polls a flag that FetchComplete clears when the
 * task ends. The typed GetConfigValue overloads read the activated values. They leave the caller's
 * ref argument untouched when the name is not in the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Firebase.RemoteConfig;
using PriraRen.Skeleton;
using UnityEngine;
using Task = System.Threading.Tasks.Task;

namespace PriraRen.Skeleton.Analytics.Managers
{
    /// <summary>
    /// Each entry becomes one default in the dictionary passed to Firebase, keyed by
    /// m_parameterName.
    /// </summary>
    [Serializable]
    public class RemoteConfigParameter
    {
        public string m_parameterName;
        public string m_value;
    }
    public class RemoteConfigManager :AbstractBootInstance
    {
        /// <summary>
        /// Determines if the initialise of the remote config manager is complete
        /// </summary>
        private bool m_isInitComplete;
        /// <summary>
        /// Turns true only after the fetch attempt ends, whether it succeeded or not, so a failed
        /// fetch never stalls boot.
        /// </summary>
        public override bool IsBootFinished { get { return m_isInitComplete; } }

        /// <summary>
        /// The private static reference for the auto created singleton
        /// </summary>
        private static RemoteConfigManager s_wrapperInstance;

        /// <summary>
        /// Gets the static reference for the singleton
        /// </summary>
        public static RemoteConfigManager Instance
        {
            get { return s_wrapperInstance; }
        }

        [SerializeField]
        private List<RemoteConfigParameter> m_remoteConfigParameters;

        /// <summary>
        /// Set before the fetch starts and cleared by FetchComplete; GrabRemoteConfig waits on it.
        /// </summary>
        private bool m_pullingConfig = false;
        /// <summary>
        /// True only when the fetch task ended without being cancelled or faulted; ConfigLoaded
        /// listeners receive this value.
        /// </summary>
        private bool m_configIsLoaded = false;

        public event System.Action<bool> ConfigLoaded;

        private void Awake()
        {
            // Instance stays null until Awake runs; unlike other managers there is no lazy
            // creation.
            s_wrapperInstance = this;

        }

        public override void Init()
        {
            StartCoroutine(InitialiseRemoteConfig());
        }

        private IEnumerator InitialiseRemoteConfig()
        {
            Debug.Log("[Remote config manager] InitialiseRemoteConfig");
            var defaults = new Dictionary<string, object>();

            // Dictionary.Add throws on a duplicate key, so every m_parameterName in the list must
            // be unique.
            foreach (RemoteConfigParameter rcParam in m_remoteConfigParameters)
            {
                defaults.Add(rcParam.m_parameterName, rcParam.m_value);
            }

            // Defaults go in before the fetch, so GetValue still returns them if the fetch fails.
            FirebaseRemoteConfig.SetDefaults(defaults);

            // Yielding the nested enumerator makes Unity run it to its end, including
            // ActivateFetched, before the following lines execute.
            yield return GrabRemoteConfig();


            Debug.Log("testParam = " + FirebaseRemoteConfig.GetValue("testParam").StringValue);

            m_isInitComplete = true;

            if (ConfigLoaded != null)
            {
                ConfigLoaded(m_configIsLoaded);
            }
        }

        private IEnumerator GrabRemoteConfig(bool a_forceUpdate = false)
        {
            Debug.Log("GrabRemoteConfig " + a_forceUpdate);
            m_pullingConfig = true;

            if (a_forceUpdate)
            {
                // A zero cache expiration forces a network fetch rather than reusing cached
                // values; the other branch uses the library's default expiration.
                Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
                fetchTask.ContinueWith(FetchComplete);
            }
            else
            {
                Task fetchTask = FirebaseRemoteConfig.FetchAsync();
                fetchTask.ContinueWith(FetchComplete);
            }


            // Polls once per frame until FetchComplete clears the flag.
            while (m_pullingConfig)
            {
                yield return null;
            }

            // Fetched values become visible to GetValue only after activation.
            FirebaseRemoteConfig.ActivateFetched();
        }

        /// <summary>
        /// Cancelled and faulted are tested first because IsCompleted is also true for those tasks;
        /// every branch clears the flag so the wait loop ends.
        /// </summary>
        private void FetchComplete(Task fetchTask)
        {
            if (fetchTask.IsCanceled)
            {
                Debug.Log("Fetch canceled.");
            }
            else if (fetchTask.IsFaulted)
            {
                Debug.Log("Fetch encountered an error.");
            }
            else if (fetchTask.IsCompleted)
            {
                Debug.Log("Fetch completed successfully!");
                m_configIsLoaded = true;
            }

            m_pullingConfig = false;
        }

        /// <summary>
        /// The caller passes its fallback in through value. Example: with x = true and an unlisted
        /// name, an error is logged and x stays true.
        /// </summary>
        public void GetConfigValue(string a_parameterName, ref bool value, bool skipVerification = false)
        {
            if (!skipVerification)
            {
                if (!VerifyParameter(a_parameterName))
                {
                    return;
                }
            }

            value = FirebaseRemoteConfig.GetValue(a_parameterName).BooleanValue;
        }

        public void GetConfigValue(string a_parameterName, ref long value, bool skipVerification = false)
        {
            if (!skipVerification)
            {
                if (!VerifyParameter(a_parameterName))
                {
                    return;
                }
            }

            value = FirebaseRemoteConfig.GetValue(a_parameterName).LongValue;
        }

        public void GetConfigValue(string a_parameterName, ref double value, bool skipVerification = false)
        {
            if (!skipVerification)
            {
                if (!VerifyParameter(a_parameterName))
                {
                    return;
                }
            }

            value = FirebaseRemoteConfig.GetValue(a_parameterName).DoubleValue;
        }

        public void GetConfigValue(string a_parameterName, ref string value, bool skipVerification = false)
        {
            if (!skipVerification)
            {
                if (!VerifyParameter(a_parameterName))
                {
                    return;
                }
            }

            value = FirebaseRemoteConfig.GetValue(a_parameterName).StringValue;
        }

        /// <summary>
        /// Linear scan of the list with a case-sensitive exact match.
        /// </summary>
        private bool VerifyParameter(string a_parameterName)
        {
            bool valid = false;
            foreach (RemoteConfigParameter param in m_remoteConfigParameters)
            {
                if (param.m_parameterName == a_parameterName)
                {
                    valid = true;
                    break;
                }
            }

            if (!valid)
            {
                Debug.LogError("Parameter: " + a_parameterName + " does not have a default value set");
            }

            return valid;
        }
    }

}
