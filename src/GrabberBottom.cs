/*
 * Animates the bottom grabber, and its two animation-event methods call back into GameManager to
 * start play and to advance the level; every physics step it matches the character's x.
 */
using UnityEngine;

public class GrabberBottom : MonoBehaviour
{
    [SerializeField] Animator m_animator;
    [SerializeField] ElveDor m_elveDor;  
    [SerializeField] GameManager m_gameManager;

    public void BringOnBottomSlice()
    {
        m_animator.SetTrigger("GiveBread");
    }

    void GiveBottomSliceToElveDor()
    {
        m_animator.SetTrigger("LeaveBread");
        // Spawning begins once the bread has been handed over.
        m_gameManager.HandleBreadServed();
    }

    public void ComeToCollectSandwich()
    {
        m_animator.SetTrigger("ComeForSandwich");
    }

    public void TakeSandwichFromElveDor()
    {
        m_animator.SetTrigger("TakeSandwich");
        m_gameManager.HandleSandwichTaken();
    }

    public void OnAnimationBreadInPlace()
    {
        GiveBottomSliceToElveDor();
    }

    public void OnAnimationSandwichTaken()
    {
        m_gameManager.HandleSandwichGoneAway();
    }

    void FixedUpdate()
    {
        Vector3 t_newTransform = this.transform.position;
        // Follows only x; its own y and z stay as set.
        t_newTransform.x = m_elveDor.transform.position.x;
        this.transform.position = t_newTransform;
    }
}
