using System.Collections.Generic;

/// <summary>
/// The mini promos read from remote config; options stays null until they are read.
/// </summary>
public struct MiniPromoData
{
    public bool Enabled;
    public string StartDate;
    public string ExpiryDate;
    public long PromoCount;
    public List<MiniPromoOption> options;
}
