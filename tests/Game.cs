using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game through the host's scenes, as on a fresh device.</summary>
public static class Game
{
    /// <summary>A new data folder, and the SDK stand-ins' services forgetting what they kept.</summary>
    public static string FreshDevice()
    {
        Firebase.Analytics.FirebaseAnalytics.Clear();
        Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
        FyberPlugin.Fyber.Reset();
        UnityEngine.Social.Reset();
        UnityEngine.Purchasing.UnityPurchasing.Reset();
        string t_path = Path.Combine(Path.GetTempPath(), "beangame-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(t_path);
        return t_path;
    }

    /// <summary>Boots on a_dataPath, or on a fresh device when null, and returns the data folder.</summary>
    public static string Boot(string a_dataPath = null, bool a_sdkTestScene = false)
    {
        a_dataPath = a_dataPath ?? FreshDevice();
        Program.Boot(a_dataPath, a_sdkTestScene);
        return a_dataPath;
    }
}
