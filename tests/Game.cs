using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game through the host's scenes on a fresh data folder of its own.</summary>
public static class Game
{
    public static string NewDataFolder()
    {
        string t_path = Path.Combine(Path.GetTempPath(), "beangame-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(t_path);
        return t_path;
    }

    public static string Boot(string a_dataPath = null, bool a_sdkTestScene = false)
    {
        a_dataPath = a_dataPath ?? NewDataFolder();
        Program.Boot(a_dataPath, a_sdkTestScene);
        return a_dataPath;
    }
}
