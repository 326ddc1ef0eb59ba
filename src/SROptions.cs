/*
 * Provides one shared options object whose properties and methods act as advertising and analytics
 * test entries. Category, SortAttribute and DisplayName metadata group, order and label each entry
 * for whatever reads them. Most properties only hold values typed in, and paired Submit or Request
 * methods pass those values to AdManager.Instance or AnalyticsManager.Instance. Methods that clear
 * or consume a value raise PropertyChanged with the property's nameof string so listeners can
 * refresh that field. Interests are staged one at a time through UserInterest and AddUserInterest,
 * then sent as a whole list by SubmitUserInterests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using PriraRen.Skeleton;
using PriraRen.Skeleton.Analytics.Managers;

/// <summary>
/// Receives the options object and the name of the changed property; callers pass nameof so it
/// matches the property identifier.
/// </summary>
public delegate void SROptionsPropertyChanged ( SROptions sender, string propertyName );

public class SROptions
{
    /// <summary>
    /// SubmitUserConnection translates this choice into a NetworkReachability value.
    /// </summary>
    public enum UserConnectionType { wifi, three_g }

    #region attributes

    /// <summary>
    /// Metadata declaring a numeric property's bounds; it only stores Min and Max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute ( double min, double max )
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Metadata holding a numeric property's step size; it only stores the value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute ( double increment )
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Orders entries; several share a priority (the request and show pairs, for example), so their
    /// relative order is left to the reader of the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute ( int priority )
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Carries a label for an entry, separate from its member name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute ( string name )
        {
            Name = name;
        }
    }

    #endregion

    /// <summary>
    /// Values held between editing a property and calling its Submit method; nothing reaches
    /// AdManager before that call.
    /// </summary>
    private int m_userAge;
    private UserConnectionType m_userConnection;
    /// <summary>
    /// Starts empty, so UserInterests can join it before any interest is added.
    /// </summary>
    private List<string> m_userInterests = new List<string>();
    private double m_userLongitude;
    private double m_userLatitude;
    private string m_addedInterest;

    #region Properties
    
    [Category("Advertising")]
    [SortAttribute(0)]
    [DisplayName("Placement/AdZone ID")]
    public string PlacementID
    {
        get
        {
            return m_placementID;
        }
        set
        {
            m_placementID = value;
        }
    }

    [Category("Advertising")]
    [SortAttribute(1)]
    [DisplayName("Rewarded Video - Request")]
    public void RequestRewardedVideo()
    {
        AdManager.Instance.RequestRewardedVideoAd(m_placementID);
    }

    [Category("Advertising")]
    [SortAttribute(1)]
    [DisplayName("Rewarded Video - Show")]
    public void ShowRewardedVideo()
    {
        AdManager.Instance.StartRewardedVideoAd();
    }

    [Category("Advertising")]
    [SortAttribute(2)]
    [DisplayName("Interstitial - Request")]
    public void RequestInterstitial()
    {
        AdManager.Instance.RequestInterstitialAd(m_placementID);
    }

    [Category("Advertising")]
    [SortAttribute(2)]
    [DisplayName("Interstitial - Show")]
    public void ShowInterstitial()
    {
        AdManager.Instance.StartInterstitialAd();
    }

    [Category("Advertising")]
    [SortAttribute(3)]
    [DisplayName("Offer Wall - Request")]
    public void RequestOfferWallAd()
    {
        AdManager.Instance.RequestOfferWallAd(m_placementID);
    }

    [Category("Advertising")]
    [SortAttribute(3)]
    [DisplayName("Offer Wall - Show")]
    public void ShowOfferWallAd()
    {
        AdManager.Instance.StartOfferWallAd();
    }

    [Category("Advertising")]
    [SortAttribute(4)]
    [DisplayName("Banner - Request")]
    public void RequestBannerAd()
    {
        AdManager.Instance.RequestBannerAd(m_placementID);
    }

    [Category("Advertising")]
    [SortAttribute(4)]
    [DisplayName("Banner - Show Top")]
    public void ShowBannerAdTop()
    {
        AdManager.Instance.StartBannerAdTop();
    }

    [Category("Advertising")]
    [SortAttribute(4)]
    [DisplayName("Banner - Show Bottom")]
    public void ShowBannerAdBottom()
    {
        AdManager.Instance.StartBannerAdBottom();
    }

    [Category("Advertising")]
    [SortAttribute(4)]
    [DisplayName("Banner - Remove")]
    public void RemoveBannerAd()
    {
        AdManager.Instance.RemoveBannerAd();
    }

    [Category("Advertising")]
    [SortAttribute(5)]
    [DisplayName("Segmentation - Generate Log Report")]
    public void LogUserSummary()
    {
        GCDebug.Log(AdManager.Instance.GetUserSummary(null));
    }

    [Category("Advertising")]
    [SortAttribute(6)]
    [DisplayName("Segmentation - User Age")]
    public int SetUserAge
    {
        get
        {
            return m_userAge;
        }

        set
        {
            m_userAge = value;
        }
    }

    [Category("Advertising")]
    [SortAttribute(6)]
    [DisplayName("Segmentation - Submit User Age")]
    public void SubmitUserAge()
    {
        AdManager.Instance.SetUserAge(m_userAge);
    }

    [Category("Advertising")]
    [SortAttribute(7)]
    [DisplayName("Segmentation - User Connection")]
    public UserConnectionType SetUsersConnectionType
    {
        get
        {
            return m_userConnection;
        }

        set
        {
            m_userConnection = value;
        }
    }

    [Category("Advertising")]
    [SortAttribute(7)]
    [DisplayName("Segmentation - Submit User Connection")]
    public void SubmitUserConnection()
    {
        if (m_userConnection == UserConnectionType.three_g)
        {
            AdManager.Instance.SetUserConnectionType(NetworkReachability.ReachableViaCarrierDataNetwork);
        }

        if (m_userConnection == UserConnectionType.wifi)
        {
            AdManager.Instance.SetUserConnectionType(NetworkReachability.ReachableViaLocalAreaNetwork);
        }
    }

    [Category("Advertising")]
    [SortAttribute(8)]
    [DisplayName("Segmentation - User Interests")]
    public string UserInterests
    {
        get
        {
            return UserInterestsAsString();
        }
    }

    [Category("Advertising")]
    [SortAttribute(9)]
    [DisplayName("Segmentation - New User Interest")]
    public string UserInterest
    {
        get
        {
            return m_addedInterest;
        }

        set
        {
            m_addedInterest = value;
        }
    }

    [Category("Advertising")]
    [SortAttribute(9)]
    [DisplayName("Segmentation - Add User Interest")]
    public void AddUserInterest()
    {
        AddNewUserInterest();
    }

    [Category("Advertising")]
    [SortAttribute(9)]
    [DisplayName("Segmentation - Submit User Interests")]
    public void SubmitUserInterests()
    {
        AdManager.Instance.SetUserInterests(m_userInterests.ToArray());
    }

    [Category("Advertising")]
    [SortAttribute(10)]
    [DisplayName("Segmentation - Clear All User Interests")]
    public void ClearAllUserInterests()
    {
        // Clears the staged text and the local list, sends an empty array so AdManager's list is
        // emptied as well, then notifies both displayed fields.
        m_addedInterest = string.Empty;
        m_userInterests.Clear();
        AdManager.Instance.SetUserInterests(new string[]{});
        OnPropertyChanged(nameof(UserInterests));
        OnPropertyChanged(nameof(UserInterest));
    }

    [Category("Advertising")]
    [SortAttribute(11)]
    [DisplayName("Segmentation - User IAP activity")]
    public bool UserIAPActivity
    {
        get
        {
            return m_isIAPBuyer;
        }

        set
        {
            // Unlike the other segmentation values, this setter submits to AdManager at once, and
            // it has no separate Submit entry.
            m_isIAPBuyer = value;
            AdManager.Instance.SetUserIapActivity(m_isIAPBuyer);
        }
    }

    [Category("Advertising")]
    [SortAttribute(12)]
    [DisplayName("Segmentation - User IAP amount")]
    public float SetUserIAPAmount
    {
        get
        {
            return m_userIAPAmount;
        }

        set
        {
            m_userIAPAmount = value;
        }
    }


    [Category("Advertising")]
    [SortAttribute(12)]
    [DisplayName("Segmentation - Submit User IAP amount")]
    public void SubmitUserIAPAmount()
    {
        AdManager.Instance.SetUserIapAmount(m_userIAPAmount);
    }

    [Category("Advertising")]
    [SortAttribute(13)]
    [DisplayName("Segmentation - User Session Count")]
    public int SetUserSessionCount
    {
        get
        {
            return m_userSessionCount;
        }

        set
        {
            m_userSessionCount = value;
        }
    }


    [Category("Advertising")]
    [SortAttribute(13)]
    [DisplayName("Segmentation - Submit User Session Count")]
    public void SubmitUserSessionCount()
    {
        AdManager.Instance.SetUserSessionCount(m_userSessionCount);
    }

    [Category("Advertising")]
    [SortAttribute(14)]
    [DisplayName("Segmentation - Set Label for Custom Value")]
    public string SetCustomValueKey
    {
        get
        {
            return m_customKey;
        }

        set
        {
            m_customKey = value;
        }
    }

    [Category("Advertising")]
    [SortAttribute(14)]
    [DisplayName("Segmentation - Set Data for Custom Value")]
    public string SetCustomValueData
    {
        get
        {
            return m_customData;
        }

        set
        {
            m_customData = value;
        }
    }


    [Category("Advertising")]
    [SortAttribute(14)]
    [DisplayName("Segmentation - Submit Custom Value")]
    public void SubmitCustomSegmentValue()
    {
        // Needs both label and data; if either is null or empty, nothing is sent and both values
        // are kept.
        if ( !string.IsNullOrEmpty(m_customKey) && !string.IsNullOrEmpty(m_customData) )
        {
            GCDebug.Log("Set Custom Segmentation Value! Key: " + m_customKey + " Value: " + m_customData);
            AdManager.Instance.SetCustomUserSegmentationValue(m_customKey, m_customData);
            // After sending, both fields are cleared and announced so they show empty for the next
            // pair.
            m_customKey = string.Empty;
            m_customData = string.Empty;
            OnPropertyChanged(nameof(SetCustomValueKey));
            OnPropertyChanged(nameof(SetCustomValueData));
        }
    }

    [Category("Advertising")]
    [SortAttribute(15)]
    [DisplayName("RESET ALL USER SEGMENTATION DATA")]
    public void ResetUserValues()
    {
        // Sends defaults straight to AdManager. Local fields such as m_userAge and m_userInterests
        // keep their values, so a later Submit sends them again.
        AdManager.Instance.SetUserAge(0);
        AdManager.Instance.SetUserConnectionType(NetworkReachability.ReachableViaLocalAreaNetwork);
        AdManager.Instance.SetUserInterests(new string[]{});
        AdManager.Instance.SetUserIapActivity(false);
        AdManager.Instance.SetUserIapAmount(0);
        AdManager.Instance.SetUserSessionCount(0);
    }

    [Category("Analytics")]
    [SortAttribute(1)]
    [DisplayName("Set Test User Property")]
    public void SetTestUserProperty()
    {
        AnalyticsManager.Instance.SetUserProperty("Test", "Tested");
    }

    [Category("Analytics")]
    [SortAttribute(2)]
    [DisplayName("Log Custom 'progress' Event")]
    public void LogCustomEvent()
    {
        // Fixed sample parameters: a string and a float, boxed as object.
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "ProgressItem", "Mission 1" },
            { "ProgressAmount", 0.4f }
        };
        AnalyticsManager.Instance.LogEvent("progress", parameters);
    }

    [Category("Analytics")]
    [SortAttribute(3)]
    [DisplayName("Log Predefined 'level_up' Event")]
    public void LogPredefined()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "ParameterLevel", 14 },
            { "ParameterCharacter", "TestPlayer" }
        };
        // Takes its event name from a predefined constant instead of a literal.
        AnalyticsManager.Instance.LogEvent(PriraRen.Skeleton.Analytics.PredefinedEvent.EventLevelUp, parameters);
    }

    /// <summary>
    /// Runs when _current is built, so AppConfigManager's global settings must be readable the
    /// first time SROptions is used.
    /// </summary>
    private string m_placementID = PriraRen.Skeleton.AppConfigManager.GlobalAppSettingsInstance.fyber.m_androidFyberAppID;

    private bool m_isIAPBuyer;
    private float m_userIAPAmount;
    private int m_userSessionCount;

    private string m_customKey;
    private string m_customData;
    
    #endregion

    #region some hacks to make it a bit more type-safe
    
    /// <summary>
    /// Built by the static initializer; Current returns this same instance on every call.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get
        {
            return _current;
        }
    }

    public event SROptionsPropertyChanged PropertyChanged;
        
    public void OnPropertyChanged ( string propertyName )
    {
        // The null check skips raising the event when nothing is subscribed.
        if ( PropertyChanged != null )
            PropertyChanged(this, propertyName);
    }
        
    #endregion

    private string UserInterestsAsString()
    {
        // Items are joined with ", ", so a list of a and b becomes "a, b".
        return string.Join(", ", m_userInterests.ToArray());
    }

    private void AddNewUserInterest()
    {
        // Null or empty text is ignored. Duplicates are not checked, so adding the same text twice
        // lists it twice.
        if (m_addedInterest != null && m_addedInterest != string.Empty)
        {
            m_userInterests.Add(m_addedInterest);
            m_addedInterest = string.Empty;
            OnPropertyChanged(nameof(UserInterests));
            OnPropertyChanged(nameof(UserInterest));
        }
    }
}
