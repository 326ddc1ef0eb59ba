using UnityEngine;

/// <summary>
/// One placement's cross promotion, read from remote config. Fields are passed by ref to
/// RemoteConfigManager.GetConfigValue; strings start empty so a missing key reads as disabled.
/// </summary>
public class CrossPromotionData
{
    public bool Enabled;
    public double Timeout;
    public string StartDate = string.Empty;
    public string ExpiryDate = string.Empty;
    public string ImageUrl = string.Empty;

    /// <summary>
    /// URL opened when the user accepts the promotion.
    /// </summary>
    public string AffirmativeAction = string.Empty;
    public long SessionDisplayInterval;
    public long DisplayFromSession;

    /// <summary>
    /// Null when the configured colour does not parse.
    /// </summary>
    public Color? BackgroundColor;
    public Texture2D Texture2d;
}
