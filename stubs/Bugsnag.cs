// Stand-in for the Bugsnag error-report component: keeps its settings and prints them when set.
using System;

public class Bugsnag : UnityEngine.MonoBehaviour
{
    private static string s_releaseStage;
    private static string s_appVersion;

    public string BugsnagApiKey;

    public static string ReleaseStage
    {
        get { return s_releaseStage; }
        set { s_releaseStage = value; Console.WriteLine("[Bugsnag] release stage " + value); }
    }

    public static string AppVersion
    {
        get { return s_appVersion; }
        set { s_appVersion = value; Console.WriteLine("[Bugsnag] app version " + value); }
    }

    private void Awake()
    {
        Console.WriteLine("[Bugsnag] started with API key " + BugsnagApiKey);
    }
}
