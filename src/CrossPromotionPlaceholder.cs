using PriraRen.Skeleton;
using UnityEngine;

public class CrossPromotionPlaceholder : MonoBehaviour
{
    /// <summary>
    /// False until CreateUI has made a UI.
    /// </summary>
    public bool HasVisibleUI => m_promotionUI != null ? m_promotionUI.gameObject.activeSelf : false;
    public CrossPromotionPlacementEnum SupportedPlacements => m_supportedPlacements;
    
    [SerializeField] private CrossPromotionUI m_uiPrefabOverride;
    
    /// <summary>
    /// Determines where this cross promotion is supported from
    /// </summary>
    [SerializeField] private CrossPromotionPlacementEnum m_supportedPlacements;
    
    private CrossPromotionUI m_promotionUI;

    private void Awake()
    {
        // Registration happens in Awake, so PromotionManager.Instance must be usable before any
        // placeholder wakes.
        PromotionManager.Instance.RegisterPlaceholder(this);
        var rectTransform = GetComponent<RectTransform>();
        
        // Setup fill parent
        rectTransform.anchorMin = Vector2.zero;
        // Stretches to fill its parent with zero offsets, which needs a RectTransform on this
        // object.
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Called by the promotion manager when it needs to create us a UI.
    /// </summary>
    /// <param name="a_uiPrefab">The prefab that contains the UI to be shown, typically created in the <see cref="PromotionManager"/> from a default property or Scriptable object</param>
    public void CreateUI(CrossPromotionUI a_uiPrefab)
    {
        if (a_uiPrefab == null)
        {
            GCDebug.LogError("[CrossPromotionPlaceholder] - The provided default 'CrossPromotionUI' prefab is null. Please set this in the 'PromotionManager'");
            return;
        }

        // One UI per placeholder. Later calls are ignored even with a different prefab.
        if (m_promotionUI != null)
        {
            GCDebug.LogWarning("[CrossPromotionPlaceholder] - Already have a 'CrossPromotionUI', skipping creation...");
            return;
        }

        // The per-placeholder override wins, but the default passed in must still be non-null
        // because it is checked above.
        var promotionPrefab = m_uiPrefabOverride != null ? m_uiPrefabOverride : a_uiPrefab;
        m_promotionUI = Instantiate(promotionPrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        m_promotionUI.transform.SetParent(this.transform, false);
        
        //Default to hiding the UI
        Hide();
    }

    /// <summary>
    /// Displays the provided cross promotion data on the cross promotion UI shown for this placeholder
    /// </summary>
    public void Show(CrossPromotionData a_data)
    {
        if (m_promotionUI == null)
        {
            GCDebug.LogError("[CrossPromotionPlaceholder] - Can't show UI as it doesn't exist...");
            return;
        }

        // CreateUI must have run first, or Show only logs an error.
        m_promotionUI.gameObject.SetActive(true);
        AdManager.Instance.Locked = true;

        //Display the provided data on our cross promotion UI
        m_promotionUI.Refresh(a_data);
    }

    /// <summary>
    /// Hides the cross promotion UI if it exists
    /// </summary>
    public void Hide()
    {
        if (m_promotionUI != null)
        {
            m_promotionUI.gameObject.SetActive(false);
        }

        // Ads are unlocked on every hide, including the hide CreateUI performs right after
        // instantiating.
        AdManager.Instance.Locked = false;
    }
}
