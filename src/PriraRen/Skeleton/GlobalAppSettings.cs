using UnityEngine;

namespace PriraRen.Skeleton
{
    /// <summary>
    /// The app's settings asset, loaded from Resources as "Global Settings".
    /// </summary>
    public class GlobalAppSettings : ScriptableObject
    {
        [System.Serializable]
        public class FyberSettings
        {
            public string m_androidFyberAppID;
            public string m_androidFyberSecurityToken;
        }

        /// <summary>
        /// Folder URL of the remote app config; ends with a slash.
        /// </summary>
        public string m_remoteConfigFolderURL;

        /// <summary>
        /// Resources folder of the bundled app config; ends with a slash.
        /// </summary>
        public string m_localConfigResourcesFolder;

        public FyberSettings fyber;
    }
}
