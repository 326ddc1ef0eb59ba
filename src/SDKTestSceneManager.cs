using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriraRen.Skeleton;
using PriraRen.Skeleton.Analytics;
using PriraRen.Skeleton.Analytics.Managers;

public class SDKTestSceneManager : MonoBehaviour
{
    // Inspector
    [Header("General Inspector")]
    public Text m_buildStatusText = null;
    public Text m_buildVersionText = null;
    public GameObject m_circleGestureImage = null;

    [Header("Debug GUI Inspector")]
    public RectTransform m_scrollViewContent;
    public GameObject m_guiHeaderPrefab;
    public GameObject m_guiButtonPrefab;
    Button m_socialLoginButton = null;              // reference to social login button so we can hide/show it
    List<Button> m_activeSocialTestButtons = new List<Button>();

    void Start()
    {
        m_buildStatusText.text = "[Dev Build]";
        m_buildVersionText.text = "v" + Application.version;
        SetupDebugMenuUI();

        SocialManager.AddOnAuthenticateCallback(OnSocialAuthenticate);
    }

    void OnSocialAuthenticate()
    {
        Debug.Log("Social Login Detected!");
        foreach (Button button in m_activeSocialTestButtons)
        {
            button.interactable = true;
        }

        m_socialLoginButton.gameObject.SetActive(false);
    }

    void AddLabelElement(string labelText)
    {
        var obj = Instantiate(m_guiHeaderPrefab, m_scrollViewContent);
        var label = obj.GetComponent<Text>();
        label.transform.localScale = Vector3.one;
        label.text = labelText;
    }

    Button AddButtonElement(string buttonText, System.Action onClickCallback, bool active = true)
    {
        var obj = Instantiate(m_guiButtonPrefab, m_scrollViewContent);
        obj.transform.localScale = Vector3.one;
        obj.GetComponentInChildren<Text>().text = buttonText;

        var button = obj.GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            onClickCallback();
        });

        if (!active)
        {
            button.interactable = false;
        }
        return button;
    }

    void SetupDebugMenuUI()
    {
        //------------------------
        // Fyber/Unity tests
        AddLabelElement("Fyber Tests");
        AddButtonElement("Request Offer Wall", () =>
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.RequestOfferWallAd("Default");
            }
        });
        AddButtonElement("Show Offer Wall", () =>
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.StartOfferWallAd();
            }
        });

        AddButtonElement("Request Interstitial", () =>
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.RequestInterstitialAd("Default");
            }
        });
        AddButtonElement("Show Interstitial", () =>
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.StartInterstitialAd();
            }
        });

        AddButtonElement("Request Rewarded Video", () =>
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.RequestRewardedVideoAd("Default");
            }
        });
        AddButtonElement("Show Rewarded Video", () =>
        {
            if (AdManager.Instance != null)
            {
                AdManager.Instance.StartRewardedVideoAd();
            }
        });

        //------------------------
        // Analytics tests
        AddLabelElement("Analytics Manager Tests");
        AddButtonElement("Set User Property 'Test' to 'Active'", () =>
        {
            AnalyticsManager.Instance.SetUserProperty("Test", "Active");
        });

        AddButtonElement("Send Custom Event 'Progress'", () =>
        {
            AnalyticsManager.Instance.LogEvent("progress", new Dictionary<string, object>
            {
                { "ProgressItem", "Mission 1" },
                { "ProgressAmount", 0.4f },
            });
        });

        AddButtonElement("Send Predefined Event 'EventLevelUp'", () =>
        {
            AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventLevelUp, new Dictionary<string, object>
            {
                { "ParameterLevel", 14 },
                { "ParameterCharacter", "TestPlayer" },
            });
        });

        //------------------------
        // Error Reporting tests
        AddLabelElement("Bugsnag Tests");
        AddButtonElement("Fire An Error Event", () =>
        {
            int[] myIntegers = new int[4];
            myIntegers[10] = 6;      // this line will throw an error
        });

        //------------------------
        // Social tests
        AddLabelElement("GPGS Tests");

        m_socialLoginButton = AddButtonElement("GPGS Login", () =>
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
            UnityEngine.Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("GPGS login status: " + success);
                if (success)
                {
                    OnSocialAuthenticate();
                }
            });
        });

        m_activeSocialTestButtons.Add(AddButtonElement("Show Leaderboard", () =>
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }, false));

        m_activeSocialTestButtons.Add(AddButtonElement("Load Achievements", () =>
        {
            UnityEngine.Social.LoadAchievements((achievements) =>
            {
                Debug.Log("Achievements Loaded : " + achievements.Length);
                for (int i = 0; i < achievements.Length; i++)
                {
                    Debug.Log("#" + i + " " + achievements[i].id + ", completed: " + achievements[i].completed);
                }
            });
        }, false));

        m_activeSocialTestButtons.Add(AddButtonElement("Show Achievments", () =>
        {
            UnityEngine.Social.ShowAchievementsUI();
        }, false));

        //------------------------
        // App Config tests

        AddLabelElement("App Config Tests");

        AddButtonElement("Retrieve Config Values", () =>
        {
            // Gets Config Value 
            int configValueInt = AppConfigManager.AppConfigJSON["test_setting"].AsInt;
            Debug.Log("test_setting : " + configValueInt);

            // For Array
            Debug.Log("testArray[0] : " + AppConfigManager.AppConfigJSON["testArray"][0].Value);

            // For Object
            Debug.Log("testObject[Wassup] : " + AppConfigManager.AppConfigJSON["testObject"]["Wassup"].AsBool);
        });

        //------------------------
        // Misc tests
        AddLabelElement("Other Tests");

        AddButtonElement("Take and Share Screenshot", () =>
        {
            NativeShare.ShareScreenshotWithText(this, "Screenshot Test", "This is a test for sharing screenshots using native share functionality", "screenshot.png");
        });

        AddButtonElement("Visit An App Store Page", () =>
        {
#if UNITY_IOS
            int appId = 100000001;         // target app id
            string androidId = "com.example.firstapp";     // backup for android version, not used on iOS

            AppStoreInteractions.OpenAppStorePage(appId, androidId);
#else
            Debug.LogWarning("Buttons does nothing on Android as scene is supposed for iOS!  ");
#endif
        });

        AddButtonElement("Rate App", () =>
        {
#if UNITY_IOS
            int appId = 100000002;         // target app id
            string androidId = "com.example.secondapp";   // Not used with iOS

            AppStoreInteractions.OpenAppStoreReviewPage(appId, androidId);

#else
            Debug.LogWarning("Buttons does nothing on Android as scene is supposed for iOS!  ");
#endif
        });
    }
}
