// Stand-in for the Firebase Analytics SDK: prints each event and user property ("[Analytics]")
// and keeps them for tests to read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAddPaymentInfo = "add_payment_info";
        public const string EventAddToCart = "add_to_cart";
        public const string EventAddToWishlist = "add_to_wishlist";
        public const string EventAppOpen = "app_open";
        public const string EventBeginCheckout = "begin_checkout";
        public const string EventCampaignDetails = "campaign_details";
        public const string EventCheckoutProgress = "checkout_progress";
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string EventGenerateLead = "generate_lead";
        public const string EventJoinGroup = "join_group";
        public const string EventLevelUp = "level_up";
        public const string EventPostScore = "post_score";
        public const string EventPresentOffer = "present_offer";
        public const string EventPurchaseRefund = "purchase_refund";
        public const string EventRemoveFromCart = "remove_from_cart";
        public const string EventSearch = "search";
        public const string EventSelectContent = "select_content";
        public const string EventSetCheckoutOption = "set_checkout_option";
        public const string EventShare = "share";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventUnlockAchievement = "unlock_achievement";
        public const string EventViewItem = "view_item";
        public const string EventViewItemList = "view_item_list";
        public const string EventViewSearchResults = "view_search_results";

        /// <summary>Events received while collection is enabled, oldest first.</summary>
        public static readonly List<(string Name, Dictionary<string, object> Parameters)> LoggedEvents = new();
        public static readonly Dictionary<string, string> UserProperties = new();
        public static bool CollectionEnabled { get; private set; } = true;

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!CollectionEnabled) return;
            // No check is made on event or parameter names here, whereas Firebase refuses names it
            // does not accept, such as ones that are too long or contain disallowed characters.
            var t_values = parameters.ToDictionary(p => p.Name, p => p.Value);
            LoggedEvents.Add((name, t_values));
            Console.WriteLine("[Analytics] event " + name + " {" + string.Join(", ", t_values.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}");
        }

        public static void SetUserProperty(string name, string property)
        {
            if (!CollectionEnabled) return;
            UserProperties[name] = property;
            Console.WriteLine("[Analytics] user property " + name + "=" + property);
        }

        /// <summary>
        /// Does nothing here, unlike Firebase, which keeps the screen name and class and reports
        /// them with later events.
        /// </summary>
        public static void SetCurrentScreen(string screenName, string screenClass) { }

        public static void SetAnalyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;

        /// <summary>Forgets everything kept (for tests).</summary>
        public static void Clear()
        {
            LoggedEvents.Clear();
            UserProperties.Clear();
            CollectionEnabled = true;
        }
    }
}
