/*
 * Loads the app's JSON configuration during boot, trying a remote URL first, then a copy cached
 * through SaveLoadManager, then a text asset bundled in Resources. Init checks connectivity and
 * starts InitAppConfig, which waits on the download coroutine through a shared flag before falling
 * back; a successful download is also written to the cache. The parsed result is kept in a static
 * JSONNode. IsBootFinished turns true once any path ends, including total failure.
 */
using System.Collections;

using UnityEngine;

using SimpleJSON;

using PriraRen.SaveLoad;

namespace PriraRen.Skeleton
{
    public class AppConfigManager : AbstractBootInstance
    {
        #region Constants
        private const string CACHED_JSON_FILENAME = "globalAppData";
        /// <summary>
        /// Seconds of accumulated frame time the download may run before it counts as failed.
        /// </summary>
        private const float m_maxTimeoutLimit = 15f;
        #endregion

        private static AppConfigManager m_instance = null;
        #region Statics
        public static AppConfigManager Instance { get { return m_instance; } }
        
        /// <summary>
        /// Static, so the static AppConfigJSON accessor and the boot coroutine share one parsed
        /// config.
        /// </summary>
        private static JSONNode m_appConfigJSON;
        private static GlobalAppSettings m_globalAppSettings;

        /// <summary>
        /// Loaded from Resources on first access. If the asset is missing, the result is null and
        /// the load is retried on each later access.
        /// </summary>
        public static GlobalAppSettings GlobalAppSettingsInstance
        {
            get
            {
                if (m_globalAppSettings == null)
                {
                    m_globalAppSettings = Resources.Load<GlobalAppSettings>("Global Settings");
                }
                return m_globalAppSettings;
            }
        }
        #endregion

        private static bool m_finished;

        #region Properties

        public override bool IsBootFinished
        {
            get
            {
                return m_finished;
            }
        }

        /// <summary>
        /// Returns whatever a boot path already parsed. Otherwise it parses the bundled file, so a
        /// read before boot finishes gets the offline config, which InitAppConfig may later
        /// replace.
        /// </summary>
        public static JSONNode AppConfigJSON
        {
            get
            {
                if (m_appConfigJSON != null) return m_appConfigJSON;

                string jsonString = FetchConfigFromResources(GetResourcesConfigPath());
                if (jsonString != null)
                {
                    Debug.Log("Successfully retrieved app config data from local offline file");
                    m_appConfigJSON = JSON.Parse(jsonString);
                }
                else
                {
                    Debug.LogError("Failed to retrieve LOCAL app config '" + GetResourcesConfigPath() + "'");
                    return null;
                }
                return m_appConfigJSON;
            }
        }

        #endregion

        /// <summary>
        /// Instance is set before the connectivity check, so it is available while the config is
        /// still loading.
        /// </summary>
        public override void Init()
        {
            m_instance = this;

            InternetCheck.CheckForInternet
            (
                () =>
                {
                    StartCoroutine(InitAppConfig(true));
                },
                () =>
                {
                    StartCoroutine(InitAppConfig(false));
                }
            );
        }

        /// <summary>
        /// The folder value gets the fixed relative path appended with no separator added, so the
        /// folder needs its own trailing slash.
        /// </summary>
        private static string GetRemoteConfigURL()
        {
            string result = GlobalAppSettingsInstance.m_remoteConfigFolderURL;
            result += "test/app-config.json";
            return result;
        }

        /// <summary>
        /// Unity Resources paths omit the file extension, so this path ends in app-config rather
        /// than app-config.json.
        /// </summary>
        private static string GetResourcesConfigPath()
        {
            string result = GlobalAppSettingsInstance.m_localConfigResourcesFolder;
            result += "test/app-config";
            return result;
        }

        private IEnumerator InitAppConfig(bool connectedToInternet)
        {
            // Without the settings asset, boot is marked finished with no config loaded.
            if (GlobalAppSettingsInstance == null)
            {
                Debug.LogError("'" + Application.identifier + " Global Settings.asset' file not found. Create an instance (Assets/Create/Global App Settings) at the root of a Resources folder, and set values for your app.");
                m_finished = true;
                yield break;
            }

            bool configRetrieved = false;
            bool isWaiting = false;
            if (connectedToInternet)
            {
                isWaiting = true;
                // The callback sets configRetrieved only for a non-empty string, and it clears
                // isWaiting in every case so the wait loop below can end.
                StartCoroutine(FetchConfigFromRemoteURL(GetRemoteConfigURL(), (jsonString) =>
                {
                    if (jsonString != null && jsonString != string.Empty)
                    {
                        Debug.Log("Successfully retrieved app config data from remote server");
                        Debug.Log("json : \n" + jsonString);
                        configRetrieved = true;
                        m_appConfigJSON = JSON.Parse(jsonString);
                        CacheConfigData(jsonString);
                    }

                    isWaiting = false;
                }));
            }

            // Yields one frame at a time until the download coroutine calls back, which happens
            // after at most about fifteen seconds of frame time.
            while (isWaiting)
                yield return false;

            // If we got config from the website, we're done. There's nothing else to do.
            if (configRetrieved)
            {
                m_finished = true;
                yield break;
            }

            // We failed to retrieve data from our live server. Let's check our cache for an old version of the config
            string configJsonString = LoadCachedConfigData();

            // We got data from cache. It's an older version but better than nothing
            if (configJsonString != null)
            {
                Debug.Log("Successfully retrieved app config data from Cached file");
                configRetrieved = true;
                m_appConfigJSON = JSON.Parse(configJsonString);
                m_finished = true;
                yield break;
            }

            // We failed to retrieve data from our server, or the cache. Let's use the local offline file
            configJsonString = FetchConfigFromResources(GetResourcesConfigPath());

            if (configJsonString != null)
            {
                Debug.Log("Successfully retrieved app config data from local offline file");
                m_appConfigJSON = JSON.Parse(configJsonString);
            }
            else
            {
                Debug.LogError("Failed to retrieve ANY app config");
            }

            m_finished = true;
        }

        private static string FetchConfigFromResources(string path)
        {
            // A missing TextAsset logs an error and returns null, which both callers treat as not
            // found.
            TextAsset response = Resources.Load<TextAsset>(path);
            if (response == null)
            {
                Debug.LogError("'" + path + "' file not found.");
                return null;
            }
            else
            {
                return response.text;
            }
        }

        private static IEnumerator FetchConfigFromRemoteURL(string url, System.Action<string> callback)
        {
            Debug.Log("Fetch remote config : " + url);
            using WWW configFetchRequest = new WWW(url);
            // Accumulates Time.deltaTime each frame; at 60 fps, for example, the 15-second limit
            // is about 900 frames. The callback runs once, with null on timeout or error and with
            // the downloaded text otherwise.
            float timeoutDuration = 0f; // How long we've waited for data to be retrieved

            while (!configFetchRequest.isDone && timeoutDuration < m_maxTimeoutLimit)
            {
                timeoutDuration += Time.deltaTime;
                yield return false;
            }

            // A download still running after the limit counts as failed; its text is not ready.
            if (!configFetchRequest.isDone || configFetchRequest.error != null && configFetchRequest.error != string.Empty)
            {
                Debug.LogError("Config File retrieval failed: " + configFetchRequest.error);
                callback(null);
                yield break;
            }

            callback(configFetchRequest.text);
        }

        private void CacheConfigData(string jsonConfigString)
        {
            // The same file name and flag are used in LoadCachedConfigData, so the cached copy is
            // read back the same way it was written.
            SaveLoadManager.SaveFile(CACHED_JSON_FILENAME, jsonConfigString, true);
        }

        private string LoadCachedConfigData()
        {
            return SaveLoadManager.LoadFile(CACHED_JSON_FILENAME, true);
        }
    }
}
