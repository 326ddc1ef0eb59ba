/*
 * Shows a text popup at a given anchored UI position by moving the rect, activating the object,
 * setting the text and restarting its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackCountDisplay : MonoBehaviour
{
    [SerializeField]
    private Text m_text;
    [SerializeField]
    private RectTransform m_rectTransform;
    [SerializeField]
    private Animation m_animation;

    public void ShowStackCount(string a_textToDisplay, Vector2 a_screenPosition)
    {
        m_rectTransform.anchoredPosition = a_screenPosition;
        gameObject.SetActive(true);
        m_text.text = a_textToDisplay;
        m_animation.Play();
    }
}
