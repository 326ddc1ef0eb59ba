/*
 * Builds a plain-text block of device details: app version, model, OS, memory, processor count,
 * advertising ID and system language. The table is filled when the class is first used, and the
 * advertising-ID callback may overwrite its entry later. Get walks the table and writes one "Key :
 * value" line per entry beneath leading blank lines, a rule and a notice.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeviceInfo {

    static string m_spacing = "\n\n\n\n\n";
    static string m_hLine = "______________________________________________________________________";
    static string m_politeRequest = "******  Please write messages above this section  ******";

    static Dictionary<string, object> m_info = new Dictionary<string, object>
    {
        { "version", Application.version },
        { "model", SystemInfo.deviceModel },
        { "OS", SystemInfo.operatingSystem },
        { "Memory", SystemInfo.systemMemorySize.ToString() },
        { "Proccesors Count", SystemInfo.processorCount.ToString() },
        { "User Reference" ,RequestADID() },
        { "System Language", Application.systemLanguage },
    };

    public static string Get() {
        // Using the spacing twice puts ten newlines before the rule.
        string msg = m_spacing + m_spacing + m_hLine + "\n" + m_politeRequest + "\n\n";

        foreach (var item in m_info) {
            string key = item.Key.ToLower();
            // Lowercases the key, then capitalizes its first letter, so "Proccesors Count" becomes
            // "Proccesors count" and "OS" becomes "Os".
            key = key[0].ToString().ToUpper() + key.Substring(1, key.Length - 1);
            msg += string.Format(key + " : {0}", item.Value) + "\n";
        }

        return msg;
    }

    static string RequestADID()
    {
        string adid = "not available";
        // The return gives whatever adid holds when the request call comes back, so it stays "not
        // available" unless the callback has already run.
        if(Application.RequestAdvertisingIdentifierAsync(
            delegate(string advertisingId, bool trackingEnabled, string errorMsg)
            {
                adid = advertisingId;
                // An answer that comes after the table is built goes into it.
                if(m_info != null) m_info["User Reference"] = advertisingId;
            }))
        {
            return adid;
        }
        return adid;
    }
}
