/*
 * Drives the booted game through its ad flows and checks what the ad SDK made available, what was
 * paid out, and what analytics and save data recorded. Requested hooks the SDK's AdAvailable event
 * around an action to collect the formats it made available. LoseRound plays a round until it is
 * lost, so that HOME is open for the rewarded-video and remove-ads tests. Each test calls
 * Game.Boot first, so it starts on a new data folder. The remove-ads tests follow one purchase
 * from the store's answer to the saved flag, the hidden banner and the analytics properties.
 */
using System.Collections.Generic;
using System.Linq;
using DalmeTor.OneTapUI;
using Firebase.Analytics;
using FyberPlugin;
using PriraRen.Skeleton;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests
{
    /// <summary>Ad formats the SDK made available while a_action ran.</summary>
    static List<AdFormat> Requested(System.Action a_action)
    {
        // The lambda captures this list, so formats are kept in the order the event fired, and an
        // array assert checks that order too.
        var t_formats = new List<AdFormat>();
        System.Action<Ad> t_record = a_ad => t_formats.Add(a_ad.AdFormat);
        FyberCallback.AdAvailable += t_record;
        try
        {
            a_action();
        }
        finally
        {
            // The event is static, so the handler is removed in finally; otherwise a throwing
            // action would leave it recording in every later test.
            FyberCallback.AdAvailable -= t_record;
        }
        return t_formats;
    }

    /// <summary>Starts a round from a_button and lets it be lost, which opens HOME.</summary>
    static void LoseRound(string a_button)
    {
        Program.Press(a_button);
        // The character is held to the right for 3 seconds and the round then gets 10 seconds; the
        // assert below requires that this loses the round and opens HOME in that time.
        Program.Hold(KeyCode.RightArrow, 3f);
        Engine.Run(10f);
        Assert.Equal(PanelID.HOME, Program.CurrentPanel().ID);
    }

    /// <summary>
    /// This reads the flag kept in game data, so assertions check what was stored rather than the
    /// ad manager's own view.
    /// </summary>
    static bool AdsRemoved => OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP;

    [Fact]
    public void InterstitialShowsOnceCountsOneViewAndIsRefusedWhileLockedOrAfterRemoveAds()
    {
        Game.Boot();
        // Starting the first round makes exactly one format available: an interstitial.
        Assert.Equal(new[] { AdFormat.INTERSTITIAL }, Requested(() => Program.Press("Tap to make sandwich")));

        // While Locked, a start is refused even though an interstitial is loaded. Once unlocked,
        // the first start succeeds and the second fails because the loaded ad was used, so each
        // request gives at most one start.
        AdManager.Instance.Locked = true;
        Assert.False(AdManager.Instance.StartInterstitialAd());
        AdManager.Instance.Locked = false;
        Assert.True(AdManager.Instance.StartInterstitialAd());
        Assert.False(AdManager.Instance.StartInterstitialAd());
        // The one successful start is counted once, both in the Firebase user property and in the
        // saved JSON.
        Assert.Equal("1", FirebaseAnalytics.UserProperties["ads_viewed"]);
        Assert.Contains("\"adsCount\":1", PlayerPrefs.GetString("SaveData"));

        // A new interstitial is loaded before ads are removed, so the refusal below shows that
        // removal blocks an ad that is already loaded.
        AdManager.Instance.RequestInterstitialAd("Default");
        OneTapManager.Instance.gameDataManager.RemoveAdsViaIAP();
        Assert.False(AdManager.Instance.StartInterstitialAd());
        // After removal, a request makes nothing available and the view count stays at 1.
        Assert.Empty(Requested(() => AdManager.Instance.RequestInterstitialAd("Default")));
        Assert.Equal("1", FirebaseAnalytics.UserProperties["ads_viewed"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RewardedVideoPaysOnlyWhenItFinishesOkWithCloseFinishedOncePerHomeOpening()
    {
        Game.Boot();
        LoseRound("Tap to make sandwich");
        int t_coins = OneTapManager.Instance.gameDataLoader.Currency;

        // Each result misses one condition: the first has OK status but an aborted close, and the
        // second has a finished close but Error status; neither may pay.
        FyberCallback.RaiseAdFinished(new AdResult(AdFormat.REWARDED_VIDEO, AdStatus.OK, "CLOSE_ABORTED"));
        FyberCallback.RaiseAdFinished(new AdResult(AdFormat.REWARDED_VIDEO, AdStatus.Error, "CLOSE_FINISHED"));
        Assert.Equal(t_coins, OneTapManager.Instance.gameDataLoader.Currency);

        // The first press pays 15. A second press on the same HOME opening pays nothing but still
        // logs a tap, giving 2 taps against 1 completion.
        Program.Press("Watch Ad");
        Assert.Equal(t_coins + 15, OneTapManager.Instance.gameDataLoader.Currency);
        Program.Press("Watch Ad");
        Assert.Equal(t_coins + 15, OneTapManager.Instance.gameDataLoader.Currency);
        Assert.Equal(2, FirebaseAnalytics.LoggedEvents.Count(e => e.Name == "rewarded_ad_tapped"));
        Assert.Equal(1, FirebaseAnalytics.LoggedEvents.Count(e => e.Name == "rewarded_ad_completed"));

        // Closing and reopening HOME renews the allowance, so the third press brings the total to
        // +30.
        OneTapManager.Instance.ClosePanel(PanelID.HOME);
        OneTapManager.Instance.OpenPanel(PanelID.HOME);
        Program.Press("Watch Ad");
        Assert.Equal(t_coins + 30, OneTapManager.Instance.gameDataLoader.Currency);
    }

    [Fact]
    public void BannerAfterFirstGameOverThenDeclinedAndApprovedRemoveAds()
    {
        Game.Boot();
        LoseRound("Tap to make sandwich");
        // After the first lost round there is no banner yet. The loss after Replay requests
        // interstitial, banner and rewarded video in that order, and the banner then becomes
        // visible.
        Assert.False(AdManager.Instance.HasVisibleAds);
        Assert.Equal(new[] { AdFormat.INTERSTITIAL, AdFormat.BANNER, AdFormat.REWARDED_VIDEO }, Requested(() => LoseRound("Replay")));
        Assert.True(AdManager.Instance.HasVisibleAds);

        var t_aborted = new List<string>();
        var t_closed = new List<bool>();
        var t_dispensed = new List<string>();
        // These handlers record the store's answers. With no approval queued, the first press is
        // aborted: one abort, one close with false, nothing dispensed, the banner still visible,
        // and a tapped event logged without a verified one.
        PurchaseManager.Instance.OnAbortedIAP += a_product => t_aborted.Add(a_product.definition.id);
        PurchaseManager.Instance.OnIAPClosed += t_closed.Add;
        PurchaseManager.Instance.OnDispenseIAP += a_product => t_dispensed.Add(a_product.definition.id);

        Program.Press("Remove Ads");
        Assert.Equal(new[] { "removeadverts" }, t_aborted);
        Assert.Equal(new[] { false }, t_closed);
        Assert.Empty(t_dispensed);
        Assert.False(AdsRemoved);
        Assert.True(AdManager.Instance.HasVisibleAds);
        Assert.Contains(FirebaseAnalytics.LoggedEvents, e => e.Name == "in_app_purchase_tapped" && Equals(e.Parameters["product_id"], "removeadverts"));
        Assert.DoesNotContain(FirebaseAnalytics.LoggedEvents, e => e.Name == "in_app_purchase_verified");

        // Approving the product makes the next press succeed. It is dispensed once, the close
        // reports true, nothing stays pending, the flag is set, the banner hides, and the
        // segmentation value, verified event and no_ads property are all written.
        UnityPurchasing.ApprovePurchaseForTest("removeadverts");
        Program.Press("Remove Ads");
        Assert.Equal(new[] { "removeadverts" }, t_dispensed);
        Assert.Equal(new[] { false, true }, t_closed);
        Assert.Empty(UnityPurchasing.PendingPurchases);
        Assert.True(AdsRemoved);
        Assert.False(AdManager.Instance.HasVisibleAds);
        Assert.Equal("true", User.GetCustomValue("removed_ads"));
        Assert.Contains(FirebaseAnalytics.LoggedEvents, e => e.Name == "in_app_purchase_verified");
        Assert.Equal("True", FirebaseAnalytics.UserProperties["no_ads"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterRemoveAdsNoInterstitialOrBannerIsRequested()
    {
        Game.Boot();
        LoseRound("Tap to make sandwich");
        UnityPurchasing.ApprovePurchaseForTest("removeadverts");
        Program.Press("Remove Ads");
        Assert.True(AdsRemoved);
        // Once ads are removed, a lost round asks only for a rewarded video.
        Assert.Equal(new[] { AdFormat.REWARDED_VIDEO }, Requested(() => LoseRound("Replay")));
        Assert.False(AdManager.Instance.HasVisibleAds);
    }

    [Fact]
    public void UserSummaryListsWhatWasSet()
    {
        Game.Boot();
        AdManager t_ads = AdManager.Instance;
        t_ads.SetUserConnectionType(NetworkReachability.ReachableViaLocalAreaNetwork);
        // The summary still reads wifi after NotReachable is set, so this call leaves the earlier
        // connection value in place.
        t_ads.SetUserConnectionType(NetworkReachability.NotReachable);
        t_ads.SetUserAge(25);
        // The summary prints Lat 1 and Long 2, so the first argument is the longitude.
        t_ads.SetUserLocation(2, 1);
        t_ads.SetUserSessionCount(3);
        t_ads.SetUserInterests(new[] { "a", "b" });
        t_ads.SetCustomUserSegmentationValue("k", "v");
        // Every interest, including the last, is followed by ", ", and a key with no value prints
        // an empty Value.
        Assert.Equal("\nUser Connection: wifi\nUser Age: 25\nUser Location, Lat: 1, Long: 2\nUser Session Count: 3"
            + "\nUser's interests: a, b, \n--- Custom Segmentation Values ---\nKey: k Value: v\nKey: none Value: \nEnd of report",
            t_ads.GetUserSummary(new[] { "k", "none" }));
    }
}
