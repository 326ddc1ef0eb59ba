using UnityEngine;

namespace DalmeTor.OneTapUI
{
    /// <summary>
    /// The purchase state of the game, kept in PlayerPrefs.
    /// </summary>
    public class GameDataManager
    {
        private const string REMOVED_ADS_KEY = "RemovedAdsViaIAP";

        public bool HasRemovedAdsViaIAP
        {
            get { return PlayerPrefs.GetInt(REMOVED_ADS_KEY, 0) == 1; }
        }

        public void RemoveAdsViaIAP()
        {
            PlayerPrefs.SetInt(REMOVED_ADS_KEY, 1);
            PlayerPrefs.Save();
        }
    }
}
