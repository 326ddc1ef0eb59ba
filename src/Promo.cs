using System;
using UnityEngine;

/// <summary>
/// Serializable so promos can be edited as entries in the inspector.
/// </summary>
[Serializable]
public class Promo
{
    public string m_displayText;
    public Sprite m_image;
    
    // update this IOS app ID to also target IOS.
    public int m_iOSAppID;
    
    // update android bundle ID to also target android.
    public string m_androidBundleID;
}
