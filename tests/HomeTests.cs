/*
 * Checks the HOME panel's buttons after a boot: free gift, love prompt, audio toggles, support
 * mail, social and rate rewards, share and the game-service views, and the mini promo. ToHome
 * boots and opens HOME directly, Coins reads the currency, and Logged counts recorded Firebase
 * events. Several tests boot again on the same data folder to check what was saved.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using DalmeTor.OneTapUI;
using Xunit;

public class HomeTests
{
    static int Coins { get { return OneTapManager.Instance.gameDataLoader.Currency; } }

    static int Logged(string a_event, string a_key = null, object a_value = null)
    {
        // An event counts when its name matches and, if a key is given, that parameter Equals the
        // value. Example: Logged("love_prompt", "choice", "no") counts only the No choice.
        return FirebaseAnalytics.LoggedEvents.Count(e => e.Name == a_event && (a_key == null || Equals(e.Parameters[a_key], a_value)));
    }

    static string ToHome(string a_data = null)
    {
        a_data = Game.Boot(a_data);
        OneTapManager.Instance.OpenPanel(PanelID.HOME);
        // A short run lets the panel finish opening.
        Engine.Run(0.1f);
        return a_data;
    }

    [Fact]
    public void FreeGiftAfterALostRoundRaisesCoinsGiftCountAndEventAndIsSaved()
    {
        string t_data = Game.Boot();
        // The seed fixes the round. The loop allows up to 300 × 0.1 s = 30 s for the loss to reach
        // HOME.
        UnityEngine.Random.InitState(5);
        Program.Press("Tap to make sandwich");
        Program.Hold(KeyCode.RightArrow, 3);
        for (int t_i = 0; t_i < 300 && Program.CurrentPanel().ID != PanelID.HOME; t_i++)
        {
            Engine.Run(0.1f);
        }
        Assert.Equal(PanelID.HOME, Program.CurrentPanel().ID);
        int t_coins = Coins;

        // The gift adds 10 coins and is counted once, both as an event and as a user property.
        Program.Press("Free Gift");
        Assert.Equal(t_coins + 10, Coins);
        Assert.Equal(1, Logged("gift_collected"));
        Assert.Equal("1", FirebaseAnalytics.UserProperties["gifts_collected"]);

        // Booting again on the same data shows the coins and a giftCount of 1 were saved.
        Game.Boot(t_data);
        Assert.Equal(t_coins + 10, Coins);
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<SaveManager>().GetData().giftCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LoveNoSendsChoiceNoAndEveryLoveButtonClosesThePrompt()
    {
        ToHome();
        Program.Press("Love It?");
        Assert.Equal(PanelID.LOVE, Program.CurrentPanel().ID);
        Program.Press("No");
        Assert.Equal(PanelID.HOME, Program.CurrentPanel().ID);
        // Only No logs a choice; Close Love closes the prompt without logging, so the count stays
        // at 1.
        Assert.Equal(1, Logged("love_prompt", "choice", "no"));

        Program.Press("Love It?");
        Program.Press("Close Love");
        Assert.Equal(PanelID.HOME, Program.CurrentPanel().ID);
        Assert.Equal(1, Logged("love_prompt"));
    }

    [Fact]
    public void MusicAndSoundToggleMoveTheMixerToTheSnapshotForThePair()
    {
        ToHome();
        Program.Press("Settings");
        // The one looping source is the music, played through the Music mixer group.
        AudioSource t_music = Engine.FindAll<AudioSource>().Single(s => s.loop);
        Assert.True(t_music.isPlaying);
        Assert.Equal("Music", t_music.outputAudioMixerGroup.name);
        Func<string> t_snapshot = () => t_music.outputAudioMixerGroup.audioMixer.ActiveSnapshot.name;

        // The snapshot follows the pair of toggles: music off gives MuteMusic, both off give
        // MuteAll, music back on with sound off gives MuteSfx, and both on give DefaultLevels.
        Program.Press("Music");
        Assert.Equal("MuteMusic", t_snapshot());
        Program.Press("Sound FX");
        Assert.Equal("MuteAll", t_snapshot());
        Program.Press("Music");
        Assert.Equal("MuteSfx", t_snapshot());
        Program.Press("Sound FX");
        Assert.Equal("DefaultLevels", t_snapshot());
    }

    [Fact]
    public void SupportMailBodyCarriesTheDeviceLines()
    {
        ToHome();
        Program.Press("Settings");
        Program.Press("Support");
        string t_url = Engine.OpenedUrls.Last();
        Assert.StartsWith("mailto:", t_url);
        // The text after "&body=" (6 characters) is unescaped and must equal DeviceInfo.Get
        // exactly.
        string t_body = Uri.UnescapeDataString(t_url.Substring(t_url.IndexOf("&body=") + 6));
        Assert.Equal(DeviceInfo.Get(), t_body);
        Assert.Contains("Model : " + SystemInfo.deviceModel + "\n", t_body);
    }

    [Fact]
    public void SocialButtonGoesFacebookThenTwitterThenDefaultAndRewardsRewardOnce()
    {
        string t_data = ToHome();
        DynamicButton t_button = UnityEngine.Object.FindObjectOfType<DynamicButton>();
        Assert.Equal(t_button.FacebookStyle.baseColour, t_button.baseImage.color);

        // On a fresh device each social reward pays 20. The first press opens the Facebook link
        // and changes the button to the Twitter style; the second opens Twitter and changes it to
        // Default, and Default opens nothing.
        Program.Press("Social Reward");
        Assert.Equal(20, Coins);
        Assert.Contains("facebook", Engine.OpenedUrls.Last());
        Assert.Equal(t_button.TwitterStyle.baseColour, t_button.baseImage.color);
        Program.Press("Social Reward");
        Assert.Equal(40, Coins);
        Assert.Contains("twitter", Engine.OpenedUrls.Last());
        Assert.Equal(t_button.DefaultStyle.baseColour, t_button.baseImage.color);
        int t_urls = Engine.OpenedUrls.Count;
        Program.Press("Social Reward");
        Assert.Equal(t_urls, Engine.OpenedUrls.Count);

        // Rate pays 20 only once but opens a link on each press.
        Program.Press("Rate");
        Program.Press("Rate");
        Assert.Equal(60, Coins);
        Assert.Equal(t_urls + 2, Engine.OpenedUrls.Count);

        // After a reboot the button is still in Default style and neither button pays again, so
        // coins stay at 60.
        ToHome(t_data);
        t_button = UnityEngine.Object.FindObjectOfType<DynamicButton>();
        Assert.Equal(t_button.DefaultStyle.baseColour, t_button.baseImage.color);
        Program.Press("Social Reward");
        Program.Press("Rate");
        Assert.Equal(60, Coins);
    }

    [Fact]
    public void ShareLeaderboardsAndAchievementsEachDoTheirWork()
    {
        string t_data = ToHome();
        Program.Press("Share");
        Program.Press("Leaderboards");
        Program.Press("Achievements");
        Assert.Equal(1, Logged("share"));
        Assert.Equal(1, Logged("leaderboard_viewed"));
        Assert.Equal(1, Logged("achievements_viewed"));
        // The share count was saved and is reported again after the reboot.
        Game.Boot(t_data);
        Assert.Equal("1", FirebaseAnalytics.UserProperties["share_count"]);
    }

    [Fact]
    public void MiniPromoShowsOnlyWhenLoadedAndRewardsOncePerAddress()
    {
        ToHome();
        // Without promo config there is no button to press.
        Assert.StartsWith("no button", Program.Press("Mini Promo"));

        string t_dir = Game.FreshDevice();
        File.WriteAllText(Path.Combine(t_dir, "promo.png"), "image");
        string t_image = new Uri(Path.Combine(t_dir, "promo.png")).AbsoluteUri;
        // The config turns on one mini promo whose image is a local file URL.
        File.WriteAllText(Path.Combine(t_dir, "config.json"), "{\"CrossPromo_AppLaunch_Enabled\":\"true\",\"CrossPromo_AppLaunch_AffirmativeAction\":\"x\",\"CrossPromo_AppLaunch_ImageURL\":\"" + t_image
            + "\",\"CrossPromo_MiniPromo_Enabled\":\"true\",\"CrossPromo_MiniPromo_PromoCount\":\"1\",\"CrossPromo_MiniPromo_ImageURL1\":\"" + t_image
            + "\",\"CrossPromo_MiniPromo_AffirmativeAction1\":\"https://example.com/mini\"}");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", Path.Combine(t_dir, "config.json"));
        try
        {
            ToHome(t_dir);
        }
        finally
        {
            // The variable is cleared so later boots don't read this config.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
        }
        // Two presses open the link twice but pay 20 only once for that address.
        Program.Press("Mini Promo");
        Program.Press("Mini Promo");
        Assert.Equal(20, Coins);
        Assert.Equal(2, Engine.OpenedUrls.Count(u => u == "https://example.com/mini"));
    }
}
