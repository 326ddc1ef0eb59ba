/*
 * Wraps the shared AnalyticsManager with this game's event names, parameter dictionaries and user
 * properties. Each method builds its parameters and forwards them to AnalyticsManager.Instance.
 * Enums and booleans are turned into lowercase strings by private helpers before they are sent.
 * Awake keeps the first instance as a static singleton, exposed through Instance; later instances
 * log a warning and do not replace it. The user property setters convert every number or flag to a
 * string before passing it on.
 */
using System.Collections.Generic;
using UnityEngine;
using PriraRen.Skeleton.Analytics;
using PriraRen.Skeleton.Analytics.Managers;

public class BeanAnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Only Coins exists, and GetCurrencyName sends it as "coins".
    /// </summary>
    public enum VirtualCurrency
    {
        Coins
    }

    /// <summary>
    /// Choices recorded for the ratings prompt; GetProptActionName turns each one into a snake_case
    /// string.
    /// </summary>
    public enum ProptAction
    {
        Yes,
        No,
        Close,
        Rate,
        Email,
        YesClose,
        NoClose
    }

    /// <summary>
    /// Sources of earned currency, sent as the origin parameter through GetOriginName.
    /// </summary>
    public enum VirtualCurrencyOrigin
    {
        Gift,
        AdReward,
        Gameplay,
        Twitter,
        Facebook,
        Rate,
        Promo
    }

    /// <summary>
    /// Set only by the first Awake and stays null until then, so any caller that reads Instance
    /// before some instance has woken gets null.
    /// </summary>
    private static BeanAnalyticsManager m_instance;
    public static BeanAnalyticsManager Instance
    {
        get
        {
            return m_instance;
        }
    }

	private void Awake()
	{
        // A second instance returns early but is not destroyed, so it stays a working component
        // while Instance still points to the first one.
        if (m_instance != null)
        {
            Debug.LogWarning("Attempting to create too many BeanAnalyticsManager instances");
            return;
        }

        m_instance = this;
	}

    public void StartSession(string a_themeName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("theme_name", a_themeName);

		// The level_start event carries only the theme name.
		AnalyticsManager.Instance.LogEvent("level_start", parameters);
    }

    public void StartTutorial()
    {
		AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventTutorialBegin, new Dictionary<string, object>());
    }

    public void CompleteTutorial()
    {
        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventTutorialComplete, new Dictionary<string, object>());
    }

    /// <summary>
    /// The high score flag goes through GetBooleanName as the string "true" or "false", not as a
    /// bool. The duration is passed on unchanged, in whatever unit the caller uses.
    /// </summary>
    public void GameOver(int a_score, bool a_highScore, int a_numLevelsThisPlay, int a_playDuration)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("score", a_score);
        parameters.Add("high_score", GetBooleanName(a_highScore));
        parameters.Add("levelup_count", a_numLevelsThisPlay);
        parameters.Add("play_duration", a_playDuration);

        AnalyticsManager.Instance.LogEvent("level_complete", parameters);
    }

    public void FreeGiftCollected()
    {
		// Events with no details use the name-only call, whereas the tutorial events pass an empty
		// dictionary.
		AnalyticsManager.Instance.LogEvent("gift_collected");
    }

    public void RewardAdPressed()
    {
		AnalyticsManager.Instance.LogEvent("rewarded_ad_tapped");
    }

    public void RewardAdWatched()
    {
		AnalyticsManager.Instance.LogEvent("rewarded_ad_completed");
    }

    public void SpendVirtualCurrency(string a_itemPurchased, VirtualCurrency a_currency, int a_value, int a_totalPurchases)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("item_name", a_itemPurchased);
        parameters.Add("virtual_currency_name", GetCurrencyName(a_currency));
        parameters.Add("value", a_value);
        // The purchase count is sent under the themes_unlocked key, so it is read as the number of
        // themes bought.
        parameters.Add("themes_unlocked", a_totalPurchases);

        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventSpendVirtualCurrency, parameters);
    }

    /// <summary>
    /// Called by BeanAchievementManager with the ID it has already chosen for the platform, so the
    /// logged ID differs between Android and iOS.
    /// </summary>
    public void UnlockAchievement(string a_achievementID, string a_achievementName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("achievement_id", a_achievementID);
        parameters.Add("achievement_name", a_achievementName);
        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventUnlockAchievement, parameters);
    }

    public void EarnVirtualCurrency(VirtualCurrencyOrigin a_origin, VirtualCurrency a_currency, int a_value)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("origin", GetOriginName(a_origin));
        parameters.Add("virtual_currency_name", GetCurrencyName(a_currency));
        parameters.Add("value", a_value);

        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventEarnVirtualCurrency, parameters);
    }

    public void RatingsPromptUsed(ProptAction a_action)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("choice", GetProptActionName(a_action));

        AnalyticsManager.Instance.LogEvent("love_prompt", parameters);
    }

    public void InAppPurchaseTapped(string a_productID, string a_productName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("product_id", a_productID);
        parameters.Add("product_name", a_productName);

        AnalyticsManager.Instance.LogEvent("in_app_purchase_tapped", parameters);
    }

    public void InAppPurchaseComplete(string a_productID, string a_productName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("product_id", a_productID);
        parameters.Add("product_name", a_productName);

        AnalyticsManager.Instance.LogEvent("in_app_purchase_verified", parameters);
    }

    public void Share()
    {
        // The content type and item id are fixed, so every share logs the same parameters whatever
        // was shared.
        Dictionary<string, object> parameters = new Dictionary<string, object>
        { { "content_type", "image" }, { "item_id", "001" } };

		AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventShare, parameters);
    }

    public void ViewLeaderboard()
    {
        AnalyticsManager.Instance.LogEvent("leaderboard_viewed");
    }

    public void ViewAchievements()
    {
        AnalyticsManager.Instance.LogEvent("achievements_viewed");
    }

    public void ViewInterstitial()
    {
		AnalyticsManager.Instance.LogEvent("interstitial_ad_viewed");
    }

    /// <summary>
    /// User properties are strings, so a level of 12 is sent as "12".
    /// </summary>
    public void SetLevel(int a_level)
    {
        AnalyticsManager.Instance.SetUserProperty("level", a_level.ToString());
    }

	public void SetCoins(int a_coins)
	{
        AnalyticsManager.Instance.SetUserProperty("coins_count", a_coins.ToString());
	}

	public void SetThemeCount(int a_themeCount)
	{
        AnalyticsManager.Instance.SetUserProperty("theme_count", a_themeCount.ToString());
	}

	public void SetShareCount(int a_shares)
	{
        AnalyticsManager.Instance.SetUserProperty("share_count", a_shares.ToString());
	}

    public void SetSessionCount(int a_sessions)
    {
        AnalyticsManager.Instance.SetUserProperty("session_count", a_sessions.ToString());
    }

	public void SetPlayCount(int a_plays)
	{
		AnalyticsManager.Instance.SetUserProperty("play_count", a_plays.ToString());
	}

	public void SetAdViewCount(int a_views)
	{
		AnalyticsManager.Instance.SetUserProperty("ads_viewed", a_views.ToString());
	}

	public void SetAdsRemoved(bool a_removed)
	{
		// bool.ToString gives "True" or "False" with a capital letter, unlike the lowercase "true"
		// or "false" that GetBooleanName produces for GameOver.
		AnalyticsManager.Instance.SetUserProperty("no_ads", a_removed.ToString());
	}

	public void SetCurrentTheme(string a_theme)
	{
		AnalyticsManager.Instance.SetUserProperty("theme_name", a_theme);
	}

	public void SetGiftCount(int a_giftCount)
	{
		AnalyticsManager.Instance.SetUserProperty("gifts_collected", a_giftCount.ToString());
	}

    private string GetBooleanName(bool a_boolean)
    {
        string name = string.Empty;
        if (a_boolean)
        {
            name = "true";
        }
        else
        {
            name = "false";
        }
        return name;
    }

    /// <summary>
    /// Any value other than Coins yields an empty string; with a one-member enum, only a cast
    /// integer can reach that case.
    /// </summary>
    private string GetCurrencyName(VirtualCurrency a_currency)
    {
        string name = string.Empty;
        if (a_currency == VirtualCurrency.Coins)
        {
            name = "coins";
        }
        return name;
    }

    /// <summary>
    /// Two if chains run one after the other: the first handles Yes, No and Close, and the second
    /// handles Rate, Email, YesClose and NoClose. Each value matches at most one branch across both
    /// chains, so the result equals that of a single chain. For example, Close sets "close",
    /// nothing in the second chain matches, and "close" is returned.
    /// </summary>
    private string GetProptActionName(ProptAction a_proptAction)
    {
        string name = string.Empty;
        if (a_proptAction == ProptAction.Yes)
        {
            name = "yes";
        }
        else if (a_proptAction == ProptAction.No)
        {
            name = "no";
        }
        else if (a_proptAction == ProptAction.Close)
        {
            name = "close";
        }
        if (a_proptAction == ProptAction.Rate)
        {
            name = "rate";
        }
        else if (a_proptAction == ProptAction.Email)
        {
            name = "email";
        }
        else if (a_proptAction == ProptAction.YesClose)
        {
            name = "yes_close";
        }
        else if (a_proptAction == ProptAction.NoClose)
        {
            name = "no_close";
        }
        // A value that appears in neither chain returns an empty string.
        return name;
    }

    /// <summary>
    /// The checks run in the order Gift, AdReward, Gameplay, Rate, Twitter, Facebook, Promo. This
    /// differs from the declaration order, but each value still matches exactly one branch, and any
    /// other value gives an empty string.
    /// </summary>
    private string GetOriginName(VirtualCurrencyOrigin a_origin)
    {
        string name = string.Empty;
        if (a_origin == VirtualCurrencyOrigin.Gift)
        {
            name = "gift";
        }
        else if (a_origin == VirtualCurrencyOrigin.AdReward)
        {
            name = "ad_reward";
        }
        else if (a_origin == VirtualCurrencyOrigin.Gameplay)
        {
            name = "gameplay";
        }
        else if (a_origin == VirtualCurrencyOrigin.Rate)
        {
            name = "rate";
        }
        else if (a_origin == VirtualCurrencyOrigin.Twitter)
        {
            name = "twitter";
        }
        else if (a_origin == VirtualCurrencyOrigin.Facebook)
        {
            name = "facebook";
        }
        else if (a_origin == VirtualCurrencyOrigin.Promo)
        {
            name = "promo";
        }
        return name;
    }
}
