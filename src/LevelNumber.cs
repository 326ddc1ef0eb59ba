/*
 * Fires the Grow and Shrink animator triggers; GameManager shrinks it when a round starts and
 * grows it on a loss.
 */
using UnityEngine;

public class LevelNumber : MonoBehaviour
{
    [SerializeField] Animator animator;

    public void Grow()
    {
        animator.SetTrigger("Grow");
    }

    public void Shrink()
    {
        animator.SetTrigger("Shrink");
    }
}
