using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionUI : MonoBehaviour
{
    [SerializeField] private Image m_promotionalImage;
    [SerializeField] private Image m_backgroundImage;
    [SerializeField] private Button[] m_confirmationButtons;
    [SerializeField] private Button[] m_cancelButtons;
    
    //We cache this when we are called from the cross promotion placeholder, as 
    //we'll likely need to close our UI eventually
    private CrossPromotionPlaceholder m_placeholder;
    private CrossPromotionData m_data;
    
    [SerializeField] private Color m_defaultBackgroundColour = new Color(0, 0, 0, 0.75f);
        
    public void Refresh(CrossPromotionData a_data)
    {
        m_data = a_data;
        
        // A new sprite covering the whole texture with a centred pivot is made on each Refresh.
        // Texture2d must already be loaded.
        Sprite sprite = Sprite.Create(m_data.Texture2d, new Rect(0.0f, 0.0f, m_data.Texture2d.width, m_data.Texture2d.height), new Vector2(0.5f, 0.5f));     
        m_promotionalImage.sprite = sprite;
        m_promotionalImage.preserveAspect = true;
        
      
        //Set the aspect mode for the ui
        AspectRatioFitter aspectRatioFitter = m_promotionalImage.GetComponent<AspectRatioFitter>();
       
        //nb : This will need to be changed to expand / collapse out if we ever have rotated images
        aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
        
        //Set the aspect ratio of the image, based on the texture dimensions
        float width = m_data.Texture2d.width;
        float height = m_data.Texture2d.height;
        // Width over height, so a 1024x512 texture gives 2.0.
        aspectRatioFitter.aspectRatio = Mathf.Abs(width / height);
        
        foreach (Button confirmationButton in m_confirmationButtons)
        {
            // Old listeners are cleared first so repeated Refresh calls do not open the link
            // several times.
            confirmationButton.onClick.RemoveAllListeners();
            confirmationButton.onClick.AddListener(Confirm);
        }

        foreach (Button cancelButton in m_cancelButtons)
        {
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(Cancel);
        }

        // A null BackgroundColor falls back to the inspector default, 75% opaque black.
        m_backgroundImage.color = m_data.BackgroundColor ?? m_defaultBackgroundColour;
        // Resolved here, so Confirm or Cancel before any Refresh find no placeholder.
        m_placeholder = GetComponentInParent<CrossPromotionPlaceholder>();
    }

    /// <summary>
    /// The link opens before the placeholder check, so it still opens when the UI cannot be hidden.
    /// </summary>
    private void Confirm()
    {
        //Visit the supplied app URL in settings specified by the provider
        Application.OpenURL(m_data.AffirmativeAction);
        
        //Hide our cross promotion UI - inform our placeholder
        if (m_placeholder == null)
        {
            GCDebug.LogError("[CrossPromotionUI] - Couldn't find a 'CrossPromotionPlaceholder' in our parent, unable to hide the UI...");
            return;
        }
        
        m_placeholder.Hide();
    }
    
    
    private void Cancel()
    {
        //Hide our cross promotion UI - inform our placeholder
        if (m_placeholder == null)
        {
            GCDebug.LogError("[CrossPromotionUI] - Couldn't find a 'CrossPromotionPlaceholder' in our parent, unable to hide the UI...");
            return;
        }

        m_placeholder.Hide();
    }
}
