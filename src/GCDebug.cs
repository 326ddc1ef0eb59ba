using System.Diagnostics;        // Needed for the conditional (do not remove)
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Calls to these methods are removed when SHOW_LOGS is not defined, and their argument expressions
/// are never evaluated.
/// </summary>
public class GCDebug {
    // Conditional attribute allows to use 'system defines' to
    // control whether we want to include logging code in any particular build
    // see build settings->player options->scripting define symbols

    [Conditional("SHOW_LOGS")]
    public static void Log(object msg) 
    {
        // The alias makes Debug mean UnityEngine.Debug. Both imported namespaces define a Debug.
        Debug.Log(msg);
    }

    [Conditional("SHOW_LOGS")]
    public static void Log(object msg, UnityEngine.Object context) 
    {
        Debug.Log(msg, context);
    }

    [Conditional("SHOW_LOGS")]
    public static void LogError(object msg) 
    {
        Debug.LogError(msg);
    }

    [Conditional("SHOW_LOGS")]
    public static void LogError(object msg, UnityEngine.Object context) 
    {
        Debug.LogError(msg, context);
    }

    [Conditional("SHOW_LOGS")]
    public static void LogWarning(object msg) 
    {
        Debug.LogWarning(msg);
    }

    [Conditional("SHOW_LOGS")]
    public static void LogWarning(object msg, UnityEngine.Object context) 
    {
        Debug.LogWarning(msg, context);
    }

    [Conditional("SHOW_LOGS")]
    public static void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }

    [Conditional("SHOW_LOGS")]
    public static void LogException(Exception exception, UnityEngine.Object context)
    {
        Debug.LogException(exception, context);
    }
}
