// Stand-in for the Bugsnag error-report component: keeps its settings and prints them when set; once
// started it reports each exception that the engine logs, printed and kept for a test to read.
using System;
using System.Collections.Generic;

public class Bugsnag : UnityEngine.MonoBehaviour
{
    private static string s_releaseStage;
    private static string s_appVersion;

    public string BugsnagApiKey;

    /// <summary>The exceptions reported, as "type: message".</summary>
    public static readonly List<string> Reports = new List<string>();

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

    private void OnEnable()
    {
        UnityEngine.Debug.ExceptionLogged += Notify;
    }

    private void OnDisable()
    {
        UnityEngine.Debug.ExceptionLogged -= Notify;
    }

    private void Notify(Exception a_exception)
    {
        string t_report = a_exception.GetType().Name + ": " + a_exception.Message;
        Reports.Add(t_report);
        Console.WriteLine("[Bugsnag] reported " + t_report);
    }
}
