/*
 * Drives the cross-promotion feature end to end. Each test boots the game against a remote config
 * file written into the device's data folder. It then checks the launch promotion's visibility,
 * how it interacts with interstitial and banner ads, the session-based display rules, image-load
 * failure and the mini promos on the home panel. Boot points REMOTE_CONFIG_FILE at the config only
 * while Game.Boot runs. Shown reads the placeholder's visibility, so it can only be called after a
 * boot has built the scene.
 */
using System;
using System.IO;
using DalmeTor.OneTapUI;
using PriraRen.Skeleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PromotionTests
{
    /// <summary>
    /// The affirmative action written into every config; the tests compare opened URLs against this
    /// value.
    /// </summary>
    const string URL = "https://example.com/promoted";

    /// <summary>
    /// Boots on a_data (a fresh device when null) with the launch promotion enabled, its image a
    /// 320x160 PNG header in the data folder (a_image: another file name), and a_extra config entries.
    /// </summary>
    static string Boot(string a_data = null, string a_extra = "", string a_image = "promo.png")
    {
        a_data = a_data ?? Game.FreshDevice();
        // The image is always written as promo.png whatever a_image says, so passing another name
        // points the config at a file that does not exist, which is how the failed-load test
        // works.
        File.WriteAllBytes(Path.Combine(a_data, "promo.png"), new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 64, 0, 0, 0, 160 });
        string t_config = Path.Combine(a_data, "config.json");
        // a_extra is appended after the last entry, so it must start with a comma, as every
        // caller's string does; new Uri turns the path into a file URI for the image URL.
        File.WriteAllText(t_config, "{ \"CrossPromo_AppLaunch_Enabled\": true, \"CrossPromo_AppLaunch_ImageURL\": \"" + new Uri(Path.Combine(a_data, a_image))
            + "\", \"CrossPromo_AppLaunch_AffirmativeAction\": \"" + URL + "\"" + a_extra + " }");
        // The old value is saved so the finally block restores it even when Boot throws, keeping
        // one test's config from leaking into the next; restoring null removes the variable.
        string t_old = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", t_config);
        try
        {
            return Game.Boot(a_data);
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", t_old);
        }
    }

    static bool Shown()
    {
        // Assumes a placeholder exists once booted; FindObjectOfType returns null otherwise and
        // this line would throw.
        return UnityEngine.Object.FindObjectOfType<CrossPromotionPlaceholder>().HasVisibleUI;
    }

    [Fact]
    public void FirstBootShowsThePromotionOverLockedAdsAndConfirmOpensItsUrlAndHides()
    {
        Boot();
        Assert.True(Shown());
        // 2 is the image's width over its height, 320 / 160, so the fitter is sized from the
        // loaded image.
        Assert.Equal(2f, UnityEngine.Object.FindObjectOfType<AspectRatioFitter>().aspectRatio);
        // The ad is given a tenth of a second to load, so the false start below comes from the
        // visible promotion blocking it rather than from an unready ad.
        AdManager.Instance.RequestInterstitialAd("Default");
        Engine.Run(0.1f);
        Assert.False(AdManager.Instance.StartInterstitialAd());

        Program.Press("Open Promotion");
        Assert.Equal(new[] { URL }, Engine.OpenedUrls);
        Assert.False(Shown());
        Assert.True(AdManager.Instance.StartInterstitialAd());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShowHidesTheBannerFirstASecondShowThrowsAndCancelHides()
    {
        Boot();
        // The launch promotion is closed first so the banner is requested and shown with nothing
        // else on screen.
        Program.Press("Close Promotion");
        Assert.False(Shown());
        AdManager.Instance.RequestBannerAd("Bottom_Banner", FyberPlugin.AdMobNetworkBannerSizes.BANNER);
        Engine.Run(0.1f);
        Assert.True(AdManager.Instance.HasVisibleAds);

        // Showing by hand must hide the visible banner; a second show while one is up throws, and
        // neither call opens a URL.
        PromotionManager.Instance.ShowCrossPromotion(CrossPromotionPlacementEnum.APP_LAUNCH, true);
        Assert.True(Shown());
        Assert.False(AdManager.Instance.HasVisibleAds);
        Assert.Throws<UnityException>(() => PromotionManager.Instance.ShowCrossPromotion(CrossPromotionPlacementEnum.APP_LAUNCH, true));
        Assert.Empty(Engine.OpenedUrls);
    }

    [Fact]
    public void FromSessionThreeEverySecondSessionShowsIt()
    {
        // With these rules the expected flags are true only at loop indexes 3 and 5: the first
        // show at the from-session value, then every second boot after it, with 4 skipped.
        const string RULE = ", \"CrossPromo_AppLaunch_DisplayFromSession\": 3, \"CrossPromo_AppLaunch_SessionDisplayInterval\": 2";
        // One data folder is reused so each Boot continues the same device's session count, six
        // boots giving 6.
        string t_data = Game.FreshDevice();
        var t_shown = new bool[6];
        for (int t_i = 0; t_i < 6; t_i++)
        {
            Boot(t_data, RULE);
            t_shown[t_i] = Shown();
        }
        Assert.Equal(6, SessionManager.Instance.SessionCount);
        Assert.Equal(new[] { false, false, false, true, false, true }, t_shown);
    }

    [Fact]
    public void FailedImageLeavesNothingToShow()
    {
        // missing.png is never written, so the load fails; forcing a show afterwards must still
        // show nothing and raise no exception.
        Boot(a_image: "missing.png");
        Assert.False(PromotionManager.Instance.HasLoadedImages);
        Assert.False(Shown());
        PromotionManager.Instance.ShowCrossPromotion(CrossPromotionPlacementEnum.APP_LAUNCH, true);
        Assert.False(Shown());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MiniPromosLoadTheirImagesAndTheHomePanelUsesTheFirstLoaded()
    {
        string t_data = Game.FreshDevice();
        // The first mini promo points at the missing file and the second at the written image with
        // its own URL, so the first loaded option is the second.
        Boot(t_data, ", \"CrossPromo_MiniPromo_Enabled\": true, \"CrossPromo_MiniPromo_PromoCount\": 2, \"CrossPromo_MiniPromo_ImageURL1\": \""
            + new Uri(Path.Combine(t_data, "missing.png")) + "\", \"CrossPromo_MiniPromo_ImageURL2\": \"" + new Uri(Path.Combine(t_data, "promo.png"))
            + "\", \"CrossPromo_MiniPromo_AffirmativeAction2\": \"https://example.com/mini2\"");
        MiniPromoData t_mini = PromotionManager.Instance.LoadedMiniPromoData;
        Assert.Null(t_mini.options[0].Texture2d);
        Assert.Equal(320, t_mini.options[1].Texture2d.width);

        // The home panel uses the first option whose texture loaded, so its sprite is the 160-high
        // image and pressing it opens mini2.
        OneTapManager.Instance.OpenPanel(PanelID.HOME);
        Engine.Run(0.1f);
        Assert.Equal(160, GameObject.Find("MiniPromoImage").GetComponent<Image>().sprite.texture.height);
        Program.Press("Mini Promo");
        Assert.Equal(new[] { "https://example.com/mini2" }, Engine.OpenedUrls);
    }
}
