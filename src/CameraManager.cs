/*
 * Eases the camera between a start position and a marker above the machine, and follows the top
 * sandwich filling while a game runs. Awake moves the camera to the marker and stores its scene
 * position as the game start. StartGame pans down, and LoseGame pans back up. FixedUpdate moves
 * toward the target and advances the state. LateUpdate snaps the wallpaper to a grid of sections
 * and adds picture frames above as the camera climbs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public enum CameraState
    {
        PanningDown,
        FollowingSandwich,
        PanningUp,
        PannedUp
    }

    private CameraState m_currentState;
    public CameraState CurrentState { get { return m_currentState; } }

    /// <summary>
    /// Only y is changed after StartGame, so x and z stay at the start position's values.
    /// </summary>
    private Vector3 m_targetPosition;

    [SerializeField] private GameManager m_gameManager;
    [SerializeField] private Camera m_camera;
    [SerializeField] private float m_speed = 0.7f;
    [SerializeField] private float m_yOffset = 0.7f;
    /// <summary>
    /// Compared against the vertical gap only, in world units.
    /// </summary>
    [SerializeField] private float m_reachTargetDistance = 0.1f;

    private Vector3 m_gameStartPosition;
    [SerializeField] private GameObject m_aboveMachinePositionMarker;

    // Background
    [SerializeField] private float m_sectionSize = 10.24f;
    [SerializeField] private float m_wallPaperBottomY = -2.24f;
    [SerializeField] private GameObject m_wallpaper1;
    [SerializeField] private GameObject m_wallpaper2;

    // Picture frames!
    private SpriteRenderer topPictureFrame;

    [SerializeField] private SpriteRenderer[] pictureFrames;
    [SerializeField] private Sprite[] pictureFrameSprites;
    [SerializeField] private float picutreFrameWrapY;
    [SerializeField] private SpriteRenderer startTopPictureFrame;

    [SerializeField] private SpriteRenderer[] startPictureFrames;
    [SerializeField] private SpriteRenderer pictureFramePrefab;
    [SerializeField] private float pictureFrameBottom = -3;
    [SerializeField] private float pictureFrameSpacingMin = 3;
    [SerializeField] private float pictureFrameSpacingMax = 5;
    [SerializeField] private float wallPaperLeft = -1;
    [SerializeField] private float wallPaperRight = 1;
    [SerializeField] private float pictureFrameRotationRange;
    [SerializeField] private float wallPaperWrapDistance = 13;

    private List<SpriteRenderer> allPictureFrames = new List<SpriteRenderer>();

    public Camera GameCamera
    {
        get { return m_camera; }
    }

    private void Awake()
    {
        // Initialize positions
        m_gameStartPosition = transform.position;
        transform.position = m_aboveMachinePositionMarker.transform.position;
        m_targetPosition = transform.position;

        // New frames are always stacked above whichever frame is the current top one.
        topPictureFrame = startTopPictureFrame;
    }

    public void StartGame()
    {
        m_targetPosition = m_gameStartPosition;
        m_currentState = CameraState.PanningDown;
    }

    public void WinGame()
    {
        // Do nothing, it's fine
    }

    public void LoseGame()
    {
        m_targetPosition = m_aboveMachinePositionMarker.transform.position;
        m_currentState = CameraState.PanningUp;
    }

    private void FixedUpdate()
    {
        // Move towards target position
        transform.position = Vector3.Lerp(transform.position, m_targetPosition, Time.deltaTime * m_speed);

        // m_currentState starts as PanningDown, the enum's default value, and StartGame sets it
        // again. PanningDown turns into FollowingSandwich on arrival; LoseGame sets PanningUp, which
        // leaves the target above the machine.
        if (m_currentState == CameraState.FollowingSandwich)
        {
            if (m_gameManager.CurrentTopSandwichFilling != null)
            {
                // The camera aims m_yOffset above the newest filling, so it climbs as the stack
                // grows.
                m_targetPosition.y = m_gameManager.CurrentTopSandwichFilling.transform.position.y + m_yOffset;

                // This clamp keeps the camera from following a filling below the start height.
                if (m_targetPosition.y < m_gameStartPosition.y)
                {
                    m_targetPosition.y = m_gameStartPosition.y;
                }
            }
        }
        else if (m_currentState == CameraState.PanningDown)
        {
            // If we've reached the target
            if (Mathf.Abs(transform.position.y - m_targetPosition.y) < m_reachTargetDistance)
            {
                m_currentState = CameraState.FollowingSandwich;
            }
        }
    }

    private void LateUpdate()
    {
        var y = transform.position.y;
        // For example, y = 15 and a section size of 10.24 give section 1, so the wallpaper sits at
        // 10.24 + 2.24 = 12.48; y = -1 floors to section -1, giving -8.0.
        int bottomSection = Mathf.FloorToInt(y / m_sectionSize);
        var wallpaperPos = m_wallpaper1.transform.position;
        wallpaperPos.y = bottomSection * m_sectionSize - m_wallPaperBottomY;
        m_wallpaper1.transform.position = wallpaperPos;

        if (topPictureFrame != null)
        {
            var distToWrap = topPictureFrame.transform.position.y - y;
            // At most one frame is added per LateUpdate, so a fast climb fills in over several
            // frames.
            if (distToWrap <= picutreFrameWrapY)
            {
                // wrap
                var newFrame = Instantiate(pictureFramePrefab);
                var randomX = Random.Range(wallPaperLeft, wallPaperRight);
                // Spacing is a random gap between the min and max above the previous top frame,
                // which makes the column irregular.
                var randomY = topPictureFrame.transform.position.y + Random.Range(pictureFrameSpacingMin, pictureFrameSpacingMax);
                newFrame.transform.position = new Vector3(randomX, randomY);
                // The integer overload excludes the max, so any index is valid; an empty sprite
                // array would still throw here.
                newFrame.sprite = pictureFrameSprites[Random.Range(0, pictureFrameSprites.Length)];
                newFrame.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-pictureFrameRotationRange, pictureFrameRotationRange));
                var randomScale = Random.Range(0.8f, 1.2f);
                newFrame.transform.localScale = new Vector3(randomScale, randomScale);

                topPictureFrame = newFrame;
            }
        }
    }
}
