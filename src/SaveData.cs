/*
 * Serializable record of player progress and counters, stored as JSON by SaveManager.
 */
using UnityEngine;

[System.Serializable]
public class SaveData
{
    public int levelNum;
    public int wallpaperUnlocks;
    public int coinsCollected;
    public int numShares;
    public int numSessions;
    public int numPlays;
    public int giftCount;
    public int adsCount;
}
