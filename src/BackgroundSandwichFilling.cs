/*
 * Shows the filling sprite passed to Launch, and destroys its own game object when
 * OnAnimationReachTop is called.
 */
using UnityEngine;

public class BackgroundSandwichFilling : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer m_renderer;

    public void OnAnimationReachTop()
    {
        Destroy(gameObject);
    }

    public void Launch(FillingOption a_sandwichFillingOption)
    {
        m_renderer.sprite = a_sandwichFillingOption.sprite;
    }
}
