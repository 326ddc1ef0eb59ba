/*
 * Matches reported statistics or keywords against a list of achievement configs set in the
 * inspector. For each match, it logs the unlock through the analytics manager and, when the local
 * user is signed in, reports the achievement as complete to the platform social service. The
 * platform decides which ID is used: the Android ID on Android and the iOS ID everywhere else. A
 * score path sends results to a leaderboard, choosing the Google Play board ID on Android and the
 * default board ID otherwise.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// One achievement entry. Its type decides which Log call can match it; LogStatistic compares
/// against value and LogKeyword against keyword, and both need an exact match.
/// </summary>
[System.Serializable]
public class AchievementConfig
{
	public string name;
	public AchievementType type;
	public int value;
	public string keyword;
	public string description;
	public string iOSID;
	public string androidID;
}

public class BeanAchievementManager : MonoBehaviour
{
    [SerializeField]
    private AchievementConfig[] m_achievements;

    [SerializeField]
    private string m_leaderBoardID;

    [SerializeField]
    private string m_googlePlayleaderBoardID;

    [SerializeField]
    private BeanAnalyticsManager m_analyticsManager;

    public void LogStatistic(AchievementType a_type, int a_value)
    {
        Debug.Log("LogStatistic " + a_type + " " + a_value);
        // Every config is checked, so several configs that share a type and value all unlock from
        // one call. A value that jumps past the target never matches; with a target of 5,
        // reporting 4 and then 6 unlocks nothing.
        foreach (AchievementConfig config in m_achievements)
        {
            if (a_type == config.type)
            {
                if (a_value == config.value)
                {
                    SendAchievement(config);
                }
            }
        }
    }

    public void LogKeyword(AchievementType a_type, string a_value)
    {
        foreach (AchievementConfig config in m_achievements)
        {
            if (a_type == config.type)
            {
                if (a_value == config.keyword)
                {
					SendAchievement(config);
                }
            }
        }
    }

    private void SendAchievement(AchievementConfig a_achievement)
    {
        // The iOS ID is the default and is replaced only on Android, so the editor and all other
        // platforms report with iOSID.
        string ID = a_achievement.iOSID;

        Debug.Log("SendAchievement " + ID);

        if (Application.platform == RuntimePlatform.Android)
        {
            ID = a_achievement.androidID;
        }

        // Analytics is logged before the authentication check, so the unlock is recorded even when
        // the social report is skipped.
        m_analyticsManager.UnlockAchievement(ID, a_achievement.name);

        if (Social.localUser.authenticated)
        {
            IAchievement achievement = Social.CreateAchievement();
            achievement.id = ID;
            // Reporting 100 percent unlocks the achievement fully in a single report.
            achievement.percentCompleted = 100.0f;
            achievement.ReportProgress((result) =>
            {
                if (result)
                {
                    Debug.Log("Successfully reported progress");
                }
                else
                {
                    Debug.Log("Failed to report progress");
                }
            });
        }
    }

    private void SendScore(int a_score)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android reports to the Google Play leaderboard ID; every other platform uses
            // m_leaderBoardID.
            Social.ReportScore(a_score, m_googlePlayleaderBoardID, OnScoreResult);
        }
        else
        {
            Social.ReportScore(a_score, m_leaderBoardID, OnScoreResult);
        }
    }

    private void OnScoreResult(bool a_result)
    {
        if (a_result)
        {
            Debug.Log("score submission successful");
        }
        else
        {
            Debug.Log("score submission failed");
        }
    }
}
