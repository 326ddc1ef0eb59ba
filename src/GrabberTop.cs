/*
 * Sends the top grabber to the top slice's x and y and fires its animator triggers.
 */
using UnityEngine;

public class GrabberTop : MonoBehaviour
{
    [SerializeField] Animator m_animator;
    [SerializeField] ElveDor m_elveDor;
    [SerializeField] GameManager m_gameManager;

    public void ComeToCollectSandwich()
    {
        m_animator.SetTrigger("ComeForSandwich");

        Vector3 t_newTransform = this.transform.position;
        SandwichFilling t_topSlice = m_gameManager.CurrentTopSandwichFilling;
        // If there is no top filling, the grabber stays where it is.
        if (t_topSlice != null)
        {
            t_newTransform.x = t_topSlice.transform.position.x;
            t_newTransform.y = t_topSlice.transform.position.y;
        }
        this.transform.position = t_newTransform;
    }

    public void TakeSandwichFromElveDor()
    {
        m_animator.SetTrigger("TakeSandwich");
    }
}
