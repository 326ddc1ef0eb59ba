/*
 * Applies the chosen theme's background to every wallpaper sprite and UI image when OneTapManager
 * reports a selection. It also reports the theme to analytics and starts a session on the first
 * selection only. The "RANDOM" theme picks a random unlocked store item other than the previous
 * random pick, and SetRandomTheme re-rolls only while RANDOM is current. A named theme also logs
 * the count of unlocked items to achievements.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallpaperManager : MonoBehaviour
{
    public string CurrentTheme
    {
        get { return m_themeID; }
    }

    private string m_themeID;
    /// <summary>
    /// Remembered so that consecutive random picks differ whenever another unlocked theme exists.
    /// </summary>
    private string m_lastRandomthemeID;

    private bool hasFirstRun;

    [SerializeField]
    private SpriteRenderer[] m_wallpapers;
    [SerializeField]
    private StoreItemContainer m_storeContainer;
    [SerializeField]
    private DalmeTor.OneTapUI.GameDataLoader m_gameDataLoader;
    [SerializeField]
    private UnityEngine.UI.Image[] m_wallpaperImgBkgs;
    [SerializeField]
    private BeanAchievementManager m_achievementManager;
    [SerializeField]
    private AudioPlayer m_changeWallpaperAudioPlayer;
    [SerializeField]
    private BeanAnalyticsManager m_analyticsManager;

    private void Awake()
    {
        DalmeTor.OneTapUI.OneTapManager.Instance.OnThemeSelected += OnThemeSelected;
    }

    public void SetRandomTheme()
    {
        if (m_themeID == "RANDOM")
        {
            OnThemeSelected(m_themeID);
        }
    }

    public void PlayChangeSound()
    {
        m_changeWallpaperAudioPlayer.Play();
    }

    void OnThemeSelected(string themeID)
    {
        m_themeID = themeID;
        m_analyticsManager.SetCurrentTheme(CurrentTheme);

        // StartSession runs once per component lifetime, for whichever theme is selected first.
        if (!hasFirstRun)
        {
            m_analyticsManager.StartSession(CurrentTheme);
            hasFirstRun = true;
        }

        Debug.Log(themeID + " Selected");

        if (themeID == "RANDOM")
        {
            List<string> unlockedThemeIDs = new List<string>();

            // Starting at 1 leaves Items[0] out of the candidates. With A, B and C unlocked and B
            // picked last, for example, the choice is between A and C.
            for (int i = 1; i < m_gameDataLoader.StoreLoaderData.Items.Length; i++)
            {
                if (m_gameDataLoader.StoreLoaderData.Items[i].isUnlocked && m_gameDataLoader.StoreLoaderData.Items[i].id != m_lastRandomthemeID)
                    unlockedThemeIDs.Add(m_gameDataLoader.StoreLoaderData.Items[i].id);
            }

            // The fallback requires at least two items. Unless a candidate remains,
            // Items[1] is used.
            string randomThemeID = m_gameDataLoader.StoreLoaderData.Items[1].id;

            if (unlockedThemeIDs.Count > 0)
            {
                randomThemeID = unlockedThemeIDs[UnityEngine.Random.Range(0, unlockedThemeIDs.Count)];
            }

            m_lastRandomthemeID = randomThemeID;

            // Lookup is by id in the store container, not the loader data. With no match the
            // wallpapers stay unchanged, and with several matches the last one wins.
            for (int i = 0; i < m_storeContainer.m_storeItemContainer.Count; i++)
            {
                if (m_storeContainer.m_storeItemContainer[i].id == randomThemeID)
                {
                    foreach (var item in m_wallpapers)
                    {
                        item.sprite = m_storeContainer.m_storeItemContainer[i].background;
                    }

                    foreach (var item in m_wallpaperImgBkgs)
                    {
                        item.sprite = m_storeContainer.m_storeItemContainer[i].background;
                    }
                }
            }
        }
        else
        {
            int unlockedItems = 0;
            // Every unlocked entry counts, whether or not it matches themeID.
            for (int i = 0; i < m_storeContainer.m_storeItemContainer.Count; i++)
            {
                if (m_storeContainer.m_storeItemContainer[i].isUnlocked)
                    unlockedItems++;

                if (m_storeContainer.m_storeItemContainer[i].id == themeID)
                {
                    foreach (var item in m_wallpapers)
                    {
                        item.sprite = m_storeContainer.m_storeItemContainer[i].background;
                    }

                    foreach (var item in m_wallpaperImgBkgs)
                    {
                        item.sprite = m_storeContainer.m_storeItemContainer[i].background;
                    }
                }
            }

            // For example, four unlocked entries are logged as 3.
            unlockedItems = unlockedItems - 1; // account for random being unlocked
            m_achievementManager.LogStatistic(AchievementType.UNLOCK, unlockedItems);
        }
    }
}
