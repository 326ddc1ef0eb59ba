/*
 * Drives the SROptions debug options and the SDK test scene through Program commands, and checks
 * what reaches the ad SDK's user segmentation. A static constructor subscribes once to
 * PropertyChanged and gathers the changed names into s_changed, which each test clears after
 * booting. The SDK test scene tests capture console output or count AdStarted events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FyberPlugin;
using UnityEngine;
using Xunit;

public class DebugToolsTests
{
    const string KEY = "Segmentation - Set Label for Custom Value";
    const string DATA = "Segmentation - Set Data for Custom Value";
    const string SUBMIT = "Segmentation - Submit Custom Value";

    /// <summary>The names of the properties that the options panel is told to show again.</summary>
    static readonly List<string> s_changed = new List<string>();

    static DebugToolsTests()
    {
        // A static constructor runs once for the type, so the handler is added once, not once per
        // test.
        SROptions.Current.PropertyChanged += (a_sender, a_name) => s_changed.Add(a_name);
    }

    [Fact]
    public void CustomValueNeedsAKeyAndAFullPairIsSentAndCleared()
    {
        Game.Boot();
        s_changed.Clear();
        // With an empty key, submit sends nothing and the data field keeps "gold". Once a key is
        // given, the pair is sent and both fields are cleared, announcing the key change and then
        // the data change.
        Program.Do("option " + KEY + " =");
        Program.Do("option " + DATA + " = gold");
        Program.Do("option " + SUBMIT);
        Assert.Null(User.GetCustomValue(""));
        Assert.Equal(DATA + " = gold", Program.Do("option " + DATA));

        Program.Do("option " + KEY + " = tier");
        Program.Do("option " + SUBMIT);
        Assert.Equal("gold", User.GetCustomValue("tier"));
        Assert.Equal(new[] { "SetCustomValueKey", "SetCustomValueData" }, s_changed);
        Assert.Equal(KEY + " = ", Program.Do("option " + KEY));
        Assert.Equal(DATA + " = ", Program.Do("option " + DATA));
    }

    [Fact]
    public void InterestsAddedThenSubmittedReachTheAdSdkJoined()
    {
        Game.Boot();
        s_changed.Clear();
        Program.Do("option Segmentation - Clear All User Interests");
        foreach (string t_interest in new[] { "cheese", "ham" })
        {
            Program.Do("option Segmentation - New User Interest = " + t_interest);
            Program.Do("option Segmentation - Add User Interest");
        }
        // The field was emptied by the last add, so this adds nothing.
        Program.Do("option Segmentation - Add User Interest");
        // Added interests stay local until they are submitted, so the SDK still holds none. The
        // changes arrive as three UserInterests and UserInterest pairs.
        Assert.Empty(User.GetInterests());
        Assert.Equal(new[] { "UserInterests", "UserInterest", "UserInterests", "UserInterest", "UserInterests", "UserInterest" }, s_changed);
        // The local list is shown joined with ", ".
        Assert.Equal("Segmentation - User Interests = cheese, ham", Program.Do("option Segmentation - User Interests"));

        Program.Do("option Segmentation - Submit User Interests");
        Assert.Equal(new[] { "cheese", "ham" }, User.GetInterests());
    }

    [Fact]
    public void SdkTestSceneRetrievesTheAppConfigFilesValues()
    {
        Game.Boot(a_sdkTestScene: true);
        TextWriter t_console = Console.Out;
        var t_output = new StringWriter();
        // Console output is redirected to capture the printed values and restored in finally.
        Console.SetOut(t_output);
        try
        {
            Program.Press("Retrieve Config Values");
        }
        finally
        {
            Console.SetOut(t_console);
        }
        Assert.Contains("test_setting : 1", t_output.ToString());
        Assert.Contains("testArray[0] : first", t_output.ToString());
        Assert.Contains("testObject[Wassup] : True", t_output.ToString());
    }

    [Fact]
    public void SdkTestSceneStartsAnInterstitialOnlyOnceItWasRequested()
    {
        Game.Boot(a_sdkTestScene: true);
        int t_started = 0;
        // Only interstitial starts are counted.
        Action<Ad> t_onStarted = a_ad => t_started += a_ad.AdFormat == AdFormat.INTERSTITIAL ? 1 : 0;
        FyberCallback.AdStarted += t_onStarted;
        try
        {
            // Show before Request starts nothing; after a request one show starts one ad, and a
            // second show starts none.
            Program.Press("Show Interstitial");
            Assert.Equal(0, t_started);
            Program.Press("Request Interstitial");
            Program.Press("Show Interstitial");
            Assert.Equal(1, t_started);
            Program.Press("Show Interstitial");
            Assert.Equal(1, t_started);
        }
        finally
        {
            FyberCallback.AdStarted -= t_onStarted;
        }
        Assert.Empty(Engine.Exceptions);
    }
}
