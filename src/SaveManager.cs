/*
 * Keeps one SaveData as JSON under a single PlayerPrefs key. The first GetData loads it lazily and
 * caches it, and Save writes it to disk and replaces the cache.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    private bool m_hasLoaded;
    private SaveData m_currentData;
    private string m_saveDataName = "SaveData";

    [SerializeField]
    private bool m_debugClearSaveOnAwake;
    [SerializeField]
    private int m_firstLevel = 1;

    private void Awake()
    {
        if (m_debugClearSaveOnAwake)
        {
            PlayerPrefs.DeleteKey(m_saveDataName);
        }
    }

    public void Save(SaveData a_saveData)
    {
        string jsonString = JsonUtility.ToJson(a_saveData);
        PlayerPrefs.SetString(m_saveDataName, jsonString);
        PlayerPrefs.Save();
        m_hasLoaded = true;
        // The cache holds the caller's object itself, so later edits to it show up in GetData
        // without another Save.
        m_currentData = a_saveData;
    }

    public SaveData GetData()
    {
        if (!m_hasLoaded)
        {
            string jsonString = PlayerPrefs.GetString(m_saveDataName, string.Empty);
            if (jsonString == string.Empty)
            {
                // With nothing stored, a fresh record starts at m_firstLevel with every counter at
                // zero.
                m_currentData = new SaveData();
                m_currentData.levelNum = m_firstLevel;
            }
            else
            {
                m_currentData = JsonUtility.FromJson<SaveData>(jsonString);
            }

            m_hasLoaded = true;
        }

        return m_currentData;
    }
}
