/*
 * Checks how analytics calls are named and routed, and where the two config sources get their
 * values. The analytics tests read what the Firebase analytics recorder kept: event names,
 * parameters and the session_path user property. The remote config test points REMOTE_CONFIG_FILE
 * at a JSON file during boot. The app config test serves files from a local HttpListener and walks
 * through the server copy, a failed download, the cached copy and the bundled resources.
 * Environment variables and the global settings URL are process wide, so they are restored in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Analytics;
using UnityEngine;
using PriraRen.Skeleton;
using PriraRen.Skeleton.Analytics;
using PriraRen.Skeleton.Analytics.Abstract;
using PriraRen.Skeleton.Analytics.Managers;
using PriraRen.Skeleton.Analytics.Providers;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void PredefinedEventsGoByFirebaseNameOthersByEnumName()
    {
        Game.Boot();
        FirebaseAnalytics.LoggedEvents.Clear();
        // A predefined event goes out under its Firebase name with snake-case values: AdReward
        // becomes ad_reward, and the amount 25 arrives as the long 25L. The custom enum event
        // keeps its enum name, and the float 0.5f is read back as the double 0.5.
        BeanAnalyticsManager.Instance.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.AdReward, BeanAnalyticsManager.VirtualCurrency.Coins, 25);
        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventChangeScreen, new Dictionary<string, object> { { "ratio", 0.5f } });

        Assert.Equal(new[] { "earn_virtual_currency", "EventChangeScreen" }, FirebaseAnalytics.LoggedEvents.Select(e => e.Name));
        var t_earned = FirebaseAnalytics.LoggedEvents[0].Parameters;
        Assert.Equal("ad_reward", t_earned["origin"]);
        Assert.Equal("coins", t_earned["virtual_currency_name"]);
        Assert.Equal(25L, t_earned["value"]);
        Assert.Equal(0.5, FirebaseAnalytics.LoggedEvents[1].Parameters["ratio"]);
    }

    [Fact]
    public void SessionPathKeepsTheLastNineScreenCodes()
    {
        Game.Boot();
        // Ten screens are sent but nine codes are kept, so "splash" falls out of the window. The
        // unknown screen is recorded as "uuu". Without the third argument, none of these calls
        // logs EventChangeScreen.
        string[] t_screens = { "splash", "loading", "main_menu", "shop", "gameplay", "pause", "continue", "results", "no such screen", "settings" };
        foreach (string t_screen in t_screens)
        {
            AnalyticsManager.Instance.UpdateScreen(t_screen, "area");
        }
        Assert.Equal("a02|a04|a30|a26|a28|a29|a32|uuu|a20", FirebaseAnalytics.UserProperties["session_path"]);
        Assert.DoesNotContain(FirebaseAnalytics.LoggedEvents, e => e.Name == "EventChangeScreen");

        // Passing true logs EventChangeScreen with Screen_Name. The screen also enters the path
        // and pushes out the oldest code, so the path now begins with main_menu's code a04.
        AnalyticsManager.Instance.UpdateScreen("love_prompt", "area", true);
        Assert.Equal(("EventChangeScreen", "love_prompt"), (FirebaseAnalytics.LoggedEvents.Last().Name, FirebaseAnalytics.LoggedEvents.Last().Parameters["Screen_Name"]));
        Assert.StartsWith("a04|", FirebaseAnalytics.UserProperties["session_path"]);
    }

    [Fact]
    public void CallsBeforeInitAreDropped()
    {
        Engine.Reset(Game.FreshDevice());
        var t_object = new GameObject("Analytics");
        // The manager is built without Init; Scenes.Set fills its m_providers field with one
        // Firebase provider.
        AnalyticsManager t_manager = Scenes.Set(t_object.AddComponent<AnalyticsManager>(), ("m_providers", new AbstractAnalyticsProvider[] { t_object.AddComponent<FirebaseAnalyticsProvider>() }));
        // Every kind of call made before Init leaves both recorder lists empty. After Init only
        // "late" appears, so the early calls were dropped, not queued.
        t_manager.LogEvent("early");
        t_manager.LogEvent(PredefinedEvent.EventShare, new Dictionary<string, object>());
        t_manager.SetUserProperty("level", "3");
        t_manager.UpdateScreen("splash", "area", true);
        Assert.Empty(FirebaseAnalytics.LoggedEvents);
        Assert.Empty(FirebaseAnalytics.UserProperties);

        t_manager.Init();
        t_manager.LogEvent("late");
        Assert.Equal("late", FirebaseAnalytics.LoggedEvents.Single().Name);
    }

    [Fact]
    public void RemoteConfigReadsFetchedOverDefaultAndRefusesNamesWithoutDefault()
    {
        string t_file = Path.Combine(Game.FreshDevice(), "remote.json");
        // The file sets testParam and the enabled flag, and also holds a key that has no default.
        File.WriteAllText(t_file, "{ \"testParam\": \"fetched\", \"CrossPromo_AppLaunch_Enabled\": true, \"unlisted\": \"secret\" }");
        string t_before = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", t_file);
        try
        {
            Game.Boot();
        }
        finally
        {
            // The variable is put back even if the boot throws.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", t_before);
        }
        RemoteConfigManager t_config = RemoteConfigManager.Instance;
        string t_text = null;
        bool t_enabled = false;
        long t_timeout = 0;
        t_config.GetConfigValue("testParam", ref t_text);
        t_config.GetConfigValue("CrossPromo_AppLaunch_Enabled", ref t_enabled);
        // The timeout is not in the file, so the 5 comes from the default value.
        t_config.GetConfigValue("CrossPromo_AppLaunch_Timeout", ref t_timeout);
        Assert.Equal(("fetched", true, 5L), (t_text, t_enabled, t_timeout));

        // Without the third argument, a name with no default is refused and t_text keeps
        // "fetched"; passing true returns the fetched value.
        t_config.GetConfigValue("unlisted", ref t_text);
        Assert.Equal("fetched", t_text);
        t_config.GetConfigValue("unlisted", ref t_text, true);
        Assert.Equal("secret", t_text);
    }

    [Fact]
    public void AppConfigComesFromServerThenCacheThenResources()
    {
        GlobalAppSettings t_settings = AppConfigManager.GlobalAppSettingsInstance;
        string t_folder = t_settings.m_remoteConfigFolderURL;
        string t_check = Environment.GetEnvironmentVariable("INTERNET_CHECK_URL");
        // Binding to port 0 gets a free port, which is released at once so the HttpListener can
        // take it.
        var t_probe = new TcpListener(IPAddress.Loopback, 0);
        t_probe.Start();
        int t_port = ((IPEndPoint)t_probe.LocalEndpoint).Port;
        t_probe.Stop();
        string t_url = "http://127.0.0.1:" + t_port + "/";
        var t_server = new HttpListener();
        t_server.Prefixes.Add(t_url);
        var t_requested = new List<string>();
        t_settings.m_remoteConfigFolderURL = t_url;
        // The internet check is pointed at the same local server, so its requests go there as
        // well.
        Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", t_url);
        try
        {
            t_server.Start();
            Task t_serving = Task.Run(() =>
            {
                // Serves at most ten requests, and stops early once the listener is no longer
                // listening.
                for (int i = 0; i < 10 && t_server.IsListening; i++)
                {
                    HttpListenerContext t_context = t_server.GetContext();
                    lock (t_requested) t_requested.Add(t_context.Request.Url.AbsolutePath);
                    // Paths under /missing/ answer 404 after a 200 ms delay, though a body is
                    // still written.
                    if (t_context.Request.Url.AbsolutePath.StartsWith("/missing/"))
                    {
                        // A slow network: the error comes a few frames later.
                        Thread.Sleep(200);
                        t_context.Response.StatusCode = 404;
                    }
                    byte[] t_body = Encoding.UTF8.GetBytes("{ \"test_setting\": 2, \"testObject\": { \"Wassup\": false } }");
                    t_context.Response.OutputStream.Write(t_body, 0, t_body.Length);
                    t_context.Response.Close();
                }
            });
            string t_data = Game.Boot();
            Engine.Run(1f);
            Assert.Contains("/test/app-config.json", t_requested);
            Assert.Equal(2, AppConfigManager.AppConfigJSON["test_setting"].AsInt);
            // The served value 2 is in use, yet the saved globalAppData file does not contain the
            // config key.
            Assert.DoesNotContain("test_setting", File.ReadAllText(Path.Combine(t_data, "globalAppData")));

            // A download that fails holds the boot until the bundled copy has replaced the last config.
            Engine.Reset(Game.FreshDevice());
            t_settings.m_remoteConfigFolderURL = t_url + "missing/";
            // Clears the private static m_finished flag, so a second manager created in the same
            // process runs its init again.
            typeof(AppConfigManager).GetField("m_finished", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            AppConfigManager t_manager = new GameObject("AppConfig").AddComponent<AppConfigManager>();
            t_manager.Init();
            // Steps until the manager reports the boot finished, capped at 3000 frames. A value of
            // 1 afterwards shows that the bundled copy replaced the 2 that was still held from the
            // server.
            while (!t_manager.IsBootFinished && Engine.FrameCount < 3000)
            {
                Engine.Step();
            }
            Assert.Equal(1, AppConfigManager.AppConfigJSON["test_setting"].AsInt);
            t_settings.m_remoteConfigFolderURL = t_url;

            t_server.Stop();
            // With the server stopped, booting on the first data folder gives 2 again, so that
            // value comes from the copy cached by the first boot.
            Game.Boot(t_data);
            Engine.Run(1f);
            Assert.Equal(2, AppConfigManager.AppConfigJSON["test_setting"].AsInt);

            // A fresh device with no server and no cache gets the bundled 1, and the bundled
            // testObject.Wassup is true where the server sent false.
            Game.Boot();
            Engine.Run(1f);
            Assert.Equal(1, AppConfigManager.AppConfigJSON["test_setting"].AsInt);
            Assert.True(AppConfigManager.AppConfigJSON["testObject"]["Wassup"].AsBool);
        }
        finally
        {
            // Closes the listener and restores the URL and the environment variable for later
            // tests.
            t_server.Close();
            t_settings.m_remoteConfigFolderURL = t_folder;
            Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", t_check);
        }
    }
}
