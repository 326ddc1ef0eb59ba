/*
 * Lets callers name an event without using any provider's own event strings. No member has an
 * explicit value, so each one's number is its position in the list: EventLevelUp is 0 and
 * EventChangeScreen is 27. Inserting or reordering members renumbers every member after that
 * point.
 */
namespace PriraRen.Skeleton.Analytics
{
    /// <summary>
    /// Events that every analytics provider knows; a provider maps each to its own event.
    /// </summary>
    public enum PredefinedEvent
    {
        EventLevelUp,
        EventAddPaymentInfo,
        EventAddToCart,
        EventAddToWishlist,
        EventAppOpen,
        EventBeginCheckout,
        EventCampaignDetails,
        EventCheckoutProgress,
        EventEarnVirtualCurrency,
        EventEcommercePurchase,
        EventGenerateLead,
        EventJoinGroup,
        EventPostScore,
        EventPresentOffer,
        EventPurchaseRefund,
        EventRemoveFromCart,
        EventSearch,
        EventSelectContent,
        EventSetCheckoutOption,
        EventShare,
        EventSpendVirtualCurrency,
        EventTutorialBegin,
        EventTutorialComplete,
        EventUnlockAchievement,
        EventViewItem,
        EventViewItemList,
        EventViewSearchResults,
        EventChangeScreen
    }
}
