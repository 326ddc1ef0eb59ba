/*
 * Runs the player character: a breathing bob on the body sprite, blinking on a random timer, and
 * left or right movement by physics force from the keyboard, mouse or touch, all gated by a
 * controls lock. GameManager drives its round. GrabBottomSlice unlocks the controls.
 * SandwichComplete and EndGame lock them again. GiveSandwichToGrabber hands a copy of the held
 * slice away, and PlayAgain returns it to where it started. Each physics step moving raises the
 * bob target and the step after eases toward it, so bobbing grows while moving and fades when
 * idle. While unlocked, both eyes track the nearest falling filling that GameManager reports.
 */
using UnityEngine;

public class ElveDor : MonoBehaviour
{
    /// <summary>
    /// Seconds the eyes stay in the blink state once the interval has passed, before they reopen.
    /// </summary>
    [SerializeField] float m_blinkDuration = 0.1f;

    /// <summary>
    /// Lower and upper bounds for Random.Range on floats; with both at 1.0 every gap between blinks
    /// is exactly one second.
    /// </summary>
    [SerializeField] float m_blinkIntervalMin = 1.0f;

    [SerializeField] float m_blinkIntervalMax = 1.0f;

    /// <summary>
    /// Multiplies the timer inside Mathf.Sin, so it is in radians per second; 0.5 gives a full bob
    /// every 2π/0.5 ≈ 12.6 seconds.
    /// </summary>
    [SerializeField] float m_bobFrequency = 0.5f;

    /// <summary>
    /// Lerp rate per second for easing the bob magnitude toward its target.
    /// </summary>
    [SerializeField] float m_bobFade = 1.0f;

    [SerializeField] float m_maxBobMagnitude = 1.0f;

    [SerializeField] float m_movementForce;

    /// <summary>
    /// When true, a held mouse button moves toward the side of the character the pointer is on;
    /// when false, the left or right half of the screen decides.
    /// </summary>
    [SerializeField] bool m_useCharacterAsInputBoundry = false;

    [SerializeField] GameObject m_bottomBreadSlice = null;
    [SerializeField] GameObject m_arms = null;
    [SerializeField] GameObject m_tennisRacket = null;
    [SerializeField] Rigidbody2D m_rigidBody2D;
    [SerializeField] BoxCollider2D m_boxCollider2D;
    [SerializeField] GameObject m_sandwichHolder;
    [SerializeField] ElveDorEye m_leftEye;
    [SerializeField] ElveDorEye m_rightEye;
    [SerializeField] GameManager m_gameManager;
    [SerializeField] SpriteRenderer m_bodyImage;

    Vector3 m_startPosition;
    /// <summary>
    /// Starts locked; only GrabBottomSlice sets it to false.
    /// </summary>
    bool m_areControlsLocked = true;

    /// <summary>
    /// Used for the first blink cycle before a random interval is picked.
    /// </summary>
    float m_blinkInterval = 1.0f;
    float m_blinkTimer;
    float m_bobTimer;
    float m_bobStartY;
    float m_bobMagnitude = 1.0f;
    float m_targetBobMagnitude;

    void Awake()
    {
        // Kept so PlayAgain can put the character back here.
        m_startPosition = transform.position;
        m_areControlsLocked = true;
        m_arms.SetActive(false);
        m_bottomBreadSlice.SetActive(false);
        // Rest height of the body sprite that the sine bob is added to.
        m_bobStartY = m_bodyImage.transform.localPosition.y;
    }

    public void StartGame()
    {

    }

    public void PlayAgain()
    {
        this.transform.position = m_startPosition;
    }

    public void EndGame()
    {
        m_areControlsLocked = true;
        m_arms.SetActive(false);
        m_bottomBreadSlice.SetActive(false);
    }

    void FixedUpdate()
    {
        // Breathing
        m_bobTimer += Time.deltaTime;
        Vector3 t_newPosition = m_bodyImage.transform.localPosition;
        // Example: with frequency 0.5 and the timer at π, sin(π/2) = 1, so the sprite sits a full
        // magnitude above its rest height.
        t_newPosition.y = m_bobStartY + Mathf.Sin(m_bobTimer * m_bobFrequency) * m_bobMagnitude;
        m_bodyImage.transform.localPosition = t_newPosition;

        // Breathing speed
        m_bobMagnitude = Mathf.Lerp(m_bobMagnitude, m_targetBobMagnitude, m_bobFade * Time.deltaTime);
        // Cleared right after use, so the target stays high only if MoveLeft or MoveRight runs
        // again later in this step; otherwise the next step eases back toward zero.
        m_targetBobMagnitude = 0.0f;

        // Blinking
        m_blinkTimer += Time.deltaTime;
        // One blink cycle: after the interval the eyes blink, and after the interval plus the
        // duration they reopen, a new interval is drawn and the timer restarts. With interval 1
        // and duration 0.1, Blink is called on every step from just past 1.0 s to 1.1 s.
        if (m_blinkTimer > m_blinkInterval + m_blinkDuration)
        {
            m_leftEye.OpenEyes();
            m_rightEye.OpenEyes();

            m_blinkInterval = Random.Range(m_blinkIntervalMin, m_blinkIntervalMax);
            m_blinkTimer = 0.0f;
        }
        else if (m_blinkTimer > m_blinkInterval)
        {
            m_leftEye.Blink();
            m_rightEye.Blink();
        }

        if (m_areControlsLocked)
        {
            // Zeroed on every locked step, so no leftover push carries the character while a round
            // is not being played.
            m_rigidBody2D.velocity = Vector2.zero;
        }
        else
        {
            // Keyboard input is checked before the mouse, and left before right, so holding both
            // directions moves left.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                MoveLeft();
            }
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                MoveRight();
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    if (m_useCharacterAsInputBoundry)
                    {
                        // Only the x of the pointer's world position is compared with the
                        // character's x.
                        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x < this.transform.position.x)
                        {
                            MoveLeft();
                        }
                        else
                        {
                            MoveRight();
                        }
                    }
                    else
                    {
                        // A pointer exactly at the screen's centre counts as the right half.
                        if (Input.mousePosition.x < (Screen.width / 2.0f))
                        {
                            MoveLeft();
                        }
                        else
                        {
                            MoveRight();
                        }
                    }
                }
            }

            // Look for sandwiches
            SandwichFilling t_closestSandwich = m_gameManager.GetClosestFallingFilling();
            // When no filling is falling, Follow is not called on this step.
            if (t_closestSandwich != null)
            {
                m_leftEye.Follow(t_closestSandwich.gameObject);
                m_rightEye.Follow(t_closestSandwich.gameObject);
            }

        }
    }

    void MoveLeft()
    {
        // Applied on every physics step while input is held, so the push is continuous and scales
        // with m_movementForce.
        m_rigidBody2D.AddForce(Vector2.left * m_movementForce);
        m_targetBobMagnitude = m_maxBobMagnitude;

    }

    void MoveRight()
    {
        m_rigidBody2D.AddForce(Vector2.right * m_movementForce);
        m_targetBobMagnitude = m_maxBobMagnitude;
    }

    /// <summary>
    /// Called from GameManager.HandleBreadServed; it also turns back on the box collider that
    /// SandwichComplete turns off.
    /// </summary>
    public void GrabBottomSlice()
    {
        m_arms.SetActive(true);
        m_bottomBreadSlice.SetActive(true);
        m_boxCollider2D.enabled = true;
        m_areControlsLocked = false;
    }

    public void SandwichComplete()
    {
        m_areControlsLocked = true;
        m_boxCollider2D.enabled = false;
        m_rigidBody2D.simulated = true;
    }

    public void GiveSandwichToGrabber(GameObject a_container)
    {
        // Clones the held slice into the container at the same world position, then hides the
        // original and the arms, so only the copy leaves with the container.
        GameObject t_giveSlice = GameObject.Instantiate(m_bottomBreadSlice);
        t_giveSlice.transform.parent = a_container.transform;
        t_giveSlice.transform.position = m_bottomBreadSlice.transform.position;
        m_arms.SetActive(false);
        m_bottomBreadSlice.SetActive(false);
    }
}
