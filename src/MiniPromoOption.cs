using UnityEngine;

/// <summary>
/// Not marked Serializable, so Unity does not show or save it in the inspector.
/// </summary>
public class MiniPromoOption
{
    public string ImageUrl;
    
    /// <summary>
    /// App we should navigate to if the user selects our cross-promotion
    /// </summary>
    public string AffirmativeAction;

    public Texture2D Texture2d;
}
