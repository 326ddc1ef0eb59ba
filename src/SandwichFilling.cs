/*
 * A falling sandwich piece that reports through two events. OnStacked fires the first time it
 * lands on anything other than an unstacked filling. OnDropped fires when it enters a DropTrigger
 * while not locked. LockInPlace removes its physics body and parents it to a container.
 */
using UnityEngine;

public class SandwichFilling : MonoBehaviour
{
    public bool IsTopSlice
    {
        get { return m_isTopSlice; }
    }

    public bool IsStacked
    {
        get { return m_isStacked; }
    }

    public bool IsGoldenBean
    {
        get { return m_isGoldenBean; }
    }

    private bool m_isTopSlice;
    private bool m_isStacked;
    private bool m_isGoldenBean;
    private float m_delayTimer;
    private bool m_isLocked;
    [SerializeField]
    private SpriteRenderer m_spriteRenderer;
    [SerializeField]
    private Rigidbody2D m_rigidbody2D;

    public event System.Action<SandwichFilling> OnStacked;
    public event System.Action<SandwichFilling> OnDropped;

    public void SetFillingOption(FillingOption a_fillingOption, bool a_isTopSlice, bool a_isGoldenBean)
    {
        m_spriteRenderer.sprite = a_fillingOption.sprite;
        m_isTopSlice = a_isTopSlice;
        m_isGoldenBean = a_isGoldenBean;
    }

    public void LockInPlace(GameObject a_container)
    {
        Destroy(m_rigidbody2D);
        transform.parent = a_container.transform;
        m_isLocked = true;
    }

    private void OnCollisionEnter2D(Collision2D a_collision)
    {
        // Hitting a filling that is not yet stacked is ignored, so a piece counts only once it
        // rests on the stack or on a surface that isn't a filling.
        SandwichFilling otherFilling = a_collision.gameObject.GetComponent<SandwichFilling>();
        if (otherFilling != null && !otherFilling.IsStacked)
            return;

        if (!IsStacked)
        {
            // The event fires before the flag is set, and the flag keeps it from firing a second
            // time.
            if (OnStacked != null)
                OnStacked(this);

            m_isStacked = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D a_collider)
    {
        if (!m_isLocked && a_collider.tag == "DropTrigger")
        {
            if (OnDropped != null)
                OnDropped(this);
        }
    }
}
