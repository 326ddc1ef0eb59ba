/*
 * Forwards analytics calls to Firebase Analytics as one provider in the manager's list, converting
 * parameter dictionaries into Firebase Parameter arrays. Init checks Firebase dependencies, waits
 * on a repair when they are not available, and only then enables collection. Predefined events go
 * through a static map to Firebase's named event constants, with the enum member name as fallback.
 * Each UpdateScreen also sets the current screen and rebuilds a "session_path" user property from
 * a rolling list of the last nine screens, each reduced to a short code.
 */
using System;
using System.Collections.Generic;
using PriraRen.Skeleton.Analytics.Abstract;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

namespace PriraRen.Skeleton.Analytics.Providers
{
    /// <summary>
    /// None of the API methods check whether Init succeeded; each calls Firebase directly, so the
    /// only gating is AnalyticsManager dropping calls until its own Init has run.
    /// </summary>
    public class FirebaseAnalyticsProvider : AbstractAnalyticsProvider
    {
        /// <summary>
        /// Built once when the class is first used; maps each PredefinedEvent that has a Firebase
        /// constant to an action logging under that constant, so predefined events dispatch by
        /// lookup.
        /// </summary>
        private static readonly Dictionary<PredefinedEvent, Action<Parameter[]>> s_predefinedEventActionMap = InitializeEventActionMap();
        
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each enum value may appear only once here;
        /// an exception in this method surfaces as a TypeInitializationException on first use of
        /// the class.
        /// </summary>
        private static Dictionary<PredefinedEvent, Action<Parameter[]>> InitializeEventActionMap()
        {
            var eventsMap =  new Dictionary<PredefinedEvent, Action<Parameter[]>>();
            
            // The lambdas capture nothing and differ only in the Firebase constant used as the
            // event name; the parameter array arrives already converted by the caller.
            eventsMap.Add(PredefinedEvent.EventLevelUp                  , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp                 , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventAddPaymentInfo           , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAddPaymentInfo          , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventAddToCart                , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAddToCart               , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventAddToWishlist            , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAddToWishlist           , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventAppOpen                  , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen                 , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventBeginCheckout            , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventBeginCheckout           , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventCampaignDetails          , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventCampaignDetails         , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventCheckoutProgress         , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventCheckoutProgress        , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventEarnVirtualCurrency      , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency     , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventEcommercePurchase        , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase       , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventGenerateLead             , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventGenerateLead            , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventJoinGroup                , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventJoinGroup               , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventPostScore                , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore               , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventPresentOffer             , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPresentOffer            , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventPurchaseRefund           , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPurchaseRefund          , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventRemoveFromCart           , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventRemoveFromCart          , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventSearch                   , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSearch                  , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventSelectContent            , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent           , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventSetCheckoutOption        , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSetCheckoutOption       , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventShare                    , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventShare                   , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventSpendVirtualCurrency     , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency    , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventTutorialBegin            , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin           , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventTutorialComplete         , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete        , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventUnlockAchievement        , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement       , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventViewItem                 , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem                , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventViewItemList             , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItemList            , a_parameters); } );
            eventsMap.Add(PredefinedEvent.EventViewSearchResults        , (a_parameters) => { FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewSearchResults       , a_parameters); } );

            return eventsMap;
        }

        #region Screen History

        /// <summary>
        /// Codes of recent screens, oldest first, holding at most nine entries as trimmed in
        /// AddScreenToHistory; it is per instance, so separate providers would keep separate paths.
        /// </summary>
        private List<string> m_screenHistory = new List<string>();
        
        /// <summary>
        /// The history is updated first, so "session_path" is set before the current screen
        /// changes; the change event is logged only when a_logChange is true.
        /// </summary>
        public override void UpdateScreen(string a_screenName, string a_screenArea, bool a_logChange = false)
        {
            AddScreenToHistory(a_screenName);
            
            FirebaseAnalytics.SetCurrentScreen(a_screenName, a_screenArea);

            if (a_logChange)
            {
                // EventChangeScreen has no entry in the action map, so it is logged under its enum
                // member name, with a single "Screen_Name" parameter carrying the raw screen name
                // rather than its code.
                FirebaseAnalytics.LogEvent(PredefinedEvent.EventChangeScreen.ToString(), new Parameter("Screen_Name", a_screenName));
            }
        }
        #endregion


        /// <summary>
        /// Maps a screen name to a fixed code, appends it to the rolling history and republishes
        /// the whole history as one user property. Matching is exact and case-sensitive; any
        /// unlisted name, null included, takes the default branch.
        /// </summary>
        private void AddScreenToHistory(string a_screenName)
        {
            string convertedName = string.Empty;
            switch (a_screenName)
            {
                
                // Names must match these literal strings exactly, including any spaces or brackets
                // inside them.
                case "splash":
                    convertedName = "a01";
                    break;
                case "loading":
                    convertedName = "a02";
                    break;
                case "main_menu": 
                    convertedName = "a04"; 
                    break;
                    
                case "shop_offers": 
                    convertedName = "a05"; 
                    break;
                case "shop_shop": 
                    convertedName = "a06"; 
                    break;
                case "shop_present": 
                    convertedName = "a07"; 
                    break;
                case "shop_upgrades": 
                    convertedName = "a08"; 
                    break;
                case "shop_present_open_paid": 
                    convertedName = "a09"; 
                    break;
                case "shop_present_open_free": 
                    convertedName = "a10"; 
                    break;
                    
                case "cats": 
                    convertedName = "a11"; 
                    break;
                case "cats_bio": 
                    convertedName = "a12"; 
                    break;
                
                case "trails": 
                    convertedName = "a13"; 
                    break;
                
                case "missions": 
                    convertedName = "a14"; 
                    break;
                case "missions_daily_quest": 
                    convertedName = "a15"; 
                    break;
                case "missions_weekly_quest": 
                    convertedName = "a16"; 
                    break;
                
                case "photo_mode": 
                    convertedName = "a17"; 
                    break;
                case "photo_mode_share": 
                    convertedName = "a18"; 
                    break;
                
                case "offers": 
                    convertedName = "a19"; 
                    break;
                
                case "settings": 
                    convertedName = "a20"; 
                    break;
                
                case "leaderboards_friends": 
                    convertedName = "a21"; 
                    break;
                case "leaderboards_weekly": 
                    convertedName = "a22"; 
                    break;
                
                case "love_prompt": 
                    convertedName = "a23"; 
                    break;
                case "rate_us_prompt": 
                    convertedName = "a24"; 
                    break;
                case "feedback_prompt": 
                    convertedName = "a25"; 
                    break;
                
                case "gameplay": 
                    convertedName = "a26"; 
                    break;
                
                case "boost": 
                    convertedName = "a27"; 
                    break;
                case "pause": 
                    convertedName = "a28"; 
                    break;
                case "continue": 
                    convertedName = "a29"; 
                    break;
                case "shop": 
                    convertedName = "a30"; 
                    break;
                case "missions_set_complete": 
                    convertedName = "a31"; 
                    break;
                
                case "results": 
                    convertedName = "a32";
                    break;
                
                case "results_high_score": 
                    convertedName = "a33";
                    break;
                case "results_friend_beaten": 
                    convertedName = "a34";
                    break;
                
                case "forced_update": 
                    convertedName = "a35";
                    break;
                case "soft_update": 
                    convertedName = "a36";
                    break;
                case "save_conflict": 
                    convertedName = "a37";
                    break;
                
                case "confirmation_facebook_logout": 
                    convertedName = "a38";
                    break;
                case "confirmation_ purchase_complete": 
                    convertedName = "a39";
                    break;
                
                case "error_not_enough_butterflies": 
                    convertedName = "a40";
                    break;
                case "error_not_enough_[currency]": 
                    convertedName = "a41";
                    break;
                case "error_no_internet": 
                    convertedName = "a42";
                    break;
                case "error_no_server": 
                    convertedName = "a43";
                    break;
                case "error_no_advert": 
                    convertedName = "a44";
                    break;
                // Unlisted names still take a history slot, so they push older codes out just like
                // known screens.
                default: 
                    convertedName = "uuu";
                    break;
            }

            // Keeps the list at nine: below nine it only grows; at nine the oldest code is removed
            // before the new one is added. E.g. after ten calls, the first call's code is gone and
            // the list holds the codes of calls two to ten.
            if (m_screenHistory.Count < 9)
            {
                m_screenHistory.Add(convertedName);
            }
            else
            {
                m_screenHistory.RemoveAt(0);
                m_screenHistory.Add(convertedName);
            }
            
            // Joins codes with "|" and no trailing separator: history ["a01", "a02", "a04"] gives
            // "a01|a02|a04", and a single entry gives just that code.
            System.Text.StringBuilder combinedPath = new System.Text.StringBuilder();
                        
            for (int i = 0; i < m_screenHistory.Count; ++i)
            {
                combinedPath.Append(m_screenHistory[i]);

                if (i < m_screenHistory.Count - 1)
                {
                    combinedPath.Append("|");
                }
            }
            
            // Calls this provider's own override, so the path reaches Firebase only, not the other
            // providers held by the manager.
            SetUserProperty("session_path", combinedPath.ToString());
        }
        
        
        #region API Functions

        /// <summary>
        /// Enables collection only when dependencies resolve to Available; otherwise it logs an
        /// error and returns, and since no failure is recorded, later calls are still forwarded to
        /// FirebaseAnalytics.
        /// </summary>
        public override void Init()
        {
            if (CheckDependancies())
            {
                InitializeAnalytics();
            }
            else
            {
                GCDebug.LogError("Could not resolve all Firebase dependencies");
            }
        }

        /// <summary>
        /// The name is passed through unchanged, with no parameters attached.
        /// </summary>
        public override void LogEvent(string a_eventName)
        {
            FirebaseAnalytics.LogEvent(a_eventName);
        }

        /// <summary>
        /// The dictionary must be non-null, as the conversion reads its Count before iterating.
        /// </summary>
        public override void LogEvent(string a_eventName, Dictionary<string, object> a_parameters)
        {
            FirebaseAnalytics.LogEvent(a_eventName, GetParametersArrayFromDictionary(a_parameters));
        }

        /// <summary>
        /// Parameters are converted before the lookup, so conversion and its logging run on both
        /// paths; mapped events use Firebase's constant name, others use the enum member name from
        /// ToString.
        /// </summary>
        public override void LogEvent(PredefinedEvent a_eventType, Dictionary<string, object> a_parameters)
        {
            var firebaseParameters = GetParametersArrayFromDictionary(a_parameters);
            if (s_predefinedEventActionMap.ContainsKey(a_eventType))
            {
                s_predefinedEventActionMap[a_eventType].Invoke(firebaseParameters);
            }
            else
            {
                FirebaseAnalytics.LogEvent(a_eventType.ToString(), firebaseParameters);
            }
        }

        /// <summary>
        /// Values pass through as given; AddScreenToHistory also uses this for "session_path".
        /// </summary>
        public override void SetUserProperty(string a_userPropertyName, string a_userPropertyValue)
        {
            FirebaseAnalytics.SetUserProperty(a_userPropertyName, a_userPropertyValue);
        }
        
        #endregion
        
        
        #region Utility Functions
        
        /// <summary>
        /// Fills an array sized to the dictionary in enumeration order, picking the Parameter
        /// overload by the boxed value's runtime type: int, double, float (widened) and long stay
        /// numeric, and anything else, such as short or decimal, becomes its ToString text. E.g.
        /// {"score": 12, "ratio": 0.5f, "mode": "easy"} gives an int 12, a double 0.5 and a string
        /// "easy". A null value matches no type check and reaches ToString, so values must be
        /// non-null.
        /// </summary>
        private Parameter[] GetParametersArrayFromDictionary(Dictionary<string, object> a_paramsDictionary)
        {
            Parameter[] parametersArray = new Parameter[ a_paramsDictionary.Count];

            int index = 0;
            foreach (KeyValuePair<string, object> values in a_paramsDictionary)
            {
                // Writes one Unity console line per parameter on every conversion.
                Debug.Log("GetParametersArrayFromDictionary " + values.Key + " / "  + values.Value);
                
                if (values.Value is int)
                {
                    parametersArray[index] = new Parameter(values.Key, (int) values.Value);
                }
                else if (values.Value is double)
                {
                    parametersArray[index] = new Parameter(values.Key, (double) values.Value);
                }
                else if (values.Value is float)
                {
                    // A boxed float can only be unboxed as float, so it is unboxed first and then
                    // widened; casting the object straight to double would throw
                    // InvalidCastException.
                    parametersArray[index] = new Parameter(values.Key, (double)(float) values.Value);
                }
                else if (values.Value is long)
                {
                    // Its place after the int check does not matter, since a boxed int never
                    // satisfies "is long".
                    parametersArray[index] = new Parameter(values.Key, (long) values.Value);
                }
                else
                {
                    parametersArray[index] = new Parameter(values.Key, values.Value.ToString());
                }
                index++;
            }
            
            return parametersArray;
        }
        
        #endregion

                
        #region Initialisation

        /// <summary>
        /// Returns true only when Firebase reports Available, either at once or after the repair;
        /// any other status, including one still left after the repair, returns false.
        /// </summary>
        private static bool CheckDependancies()
        {
            DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
            
            if (dependencyStatus != DependencyStatus.Available)
            {
                // The repair is waited for, so its outcome decides whether analytics is started.
                dependencyStatus = FirebaseApp.FixDependenciesAsync().Result;
            }
            
            return dependencyStatus == DependencyStatus.Available;
        }
        
        /// <summary>
        /// Turns collection on explicitly; reached only from Init once the dependency check passes.
        /// </summary>
        private static void InitializeAnalytics()
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        }
        
        #endregion
    }
}
