/*
 * Drives a sprite eye through three states that the public methods set and FixedUpdate applies on
 * every physics step. Blinking swaps the eyeball to a closed sprite and hides the pupil. Following
 * turns and pushes the pupil toward a target object, and Straight recentres it. Callers only
 * change the state, and the visible change shows on the next physics step.
 */
using UnityEngine;

public class ElveDorEye : MonoBehaviour
{
    public enum EyeState { Straight, Following, Blinking };

    /// <summary>
    /// Starts as Straight, the enum's first and default value.
    /// </summary>
    private EyeState m_eyeState;
    private GameObject m_followTarget;
    [SerializeField]
    private SpriteRenderer m_pupil;
    [SerializeField]
    private Sprite m_blinkSprite;
    [SerializeField]
    private SpriteRenderer m_eyeball;
    /// <summary>
    /// Cached in Awake from the eyeball's starting sprite so it can be put back after a blink.
    /// </summary>
    private Sprite m_openEyeSprite;
    [SerializeField]
    private GameObject m_pupilContainer;
    [SerializeField]
    private float m_pupilMaxDistance;
    [SerializeField]
    private float m_objectMaxDistance = 2f;

    private void Awake()
    {
        m_openEyeSprite = m_eyeball.sprite;
    }

    void FixedUpdate()
    {
        if (m_eyeState == EyeState.Blinking)
        {
            m_pupil.gameObject.SetActive(false);
            m_eyeball.sprite = m_blinkSprite;
        }
        else if (m_eyeState == EyeState.Following)
        {
            m_pupil.gameObject.SetActive(true);
            m_eyeball.sprite = m_openEyeSprite;

            // A null or destroyed target drops the eye back to Straight for the following steps.
            if (m_followTarget == null)
            {
                m_eyeState = EyeState.Straight;
                return;
            }

            Vector3 direction = m_followTarget.transform.position - transform.position;

            // Atan2 gives the target's angle in radians from the +x axis; a target directly above,
            // for example, sets the container to 90 degrees.
            float angle = Mathf.Atan2(direction.y, direction.x);
            m_pupilContainer.transform.localEulerAngles = new Vector3(0f, 0f, angle * Mathf.Rad2Deg);

            Vector3 localPos = m_pupil.transform.localPosition;
            float posX = direction.magnitude;

            if (posX > m_objectMaxDistance)
            {
                posX = m_objectMaxDistance;
            }

            // The offset grows linearly with distance up to the cap. With m_objectMaxDistance 2
            // and m_pupilMaxDistance 0.3, a target 1 unit away gives 0.15 and one 5 units away
            // gives 0.3.
            localPos.x = (posX / m_objectMaxDistance) * m_pupilMaxDistance;
            m_pupil.transform.localPosition = localPos;
        }
        else if (m_eyeState == EyeState.Straight)
        {
            m_pupil.gameObject.SetActive(true);
            m_eyeball.sprite = m_openEyeSprite;
            Vector3 localPos = m_pupil.transform.localPosition;
            localPos.x = 0f;
            localPos.y = 0f;
            m_pupil.transform.localPosition = localPos;
        }
    }

    public void Blink()
    {
        m_eyeState = EyeState.Blinking;
    }

    /// <summary>
    /// Resumes Following with whatever target was last set; if there is none, FixedUpdate falls
    /// back to Straight.
    /// </summary>
    public void OpenEyes()
    {
        m_eyeState = EyeState.Following;
    }

    public void Follow(GameObject a_target)
    {
        // Follow is ignored while blinking, so only OpenEyes can end a blink.
        if (m_eyeState == EyeState.Blinking)
            return;

        if (a_target == null)
        {
            m_eyeState = EyeState.Straight;
            return;
        }

        m_followTarget = a_target;
        m_eyeState = EyeState.Following;
    }
}
