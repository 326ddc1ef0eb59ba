/*
 * Spawns one round of sandwich fillings on a timer. StartSpawning picks a difficulty setting from
 * the requested count and arms the timer, and FixedUpdate calls SpawnSandwichFilling each time the
 * interval elapses. Each spawn works out the next interval and a maximum tilt from the difficulty
 * curve, then chooses a filling: a random unlocked one, a periodic golden bean, or the top slice
 * last. It places the piece near the previous one and hands it to the game manager and the
 * machine. LoseGame halts spawning mid-round.
 */
using System.Collections.Generic;
using UnityEngine;

public class SandwichFillingSpawner : MonoBehaviour
{
    private float m_spawnTimer;
    private int m_numSpawned;
    private int m_numRemaining;
    private bool m_isSpawning;
    private LevelDifficultySetting m_difficulty;
    /// <summary>
    /// Counts down regular spawns until the next golden bean; StartSpawning doesn't reset it, so it
    /// carries over between rounds.
    /// </summary>
    private int m_goldenBeanCounter = 0;
    private SandwichFilling m_lastFilling;

    [SerializeField]
    private float m_spawnInterval;
    [SerializeField]
    private int goldenBeanDropRateMin;
    [SerializeField]
    private int goldenBeanDropRateMax;
    [SerializeField]
    private LevelDifficultySetting[] m_levelDifficultySettings;
    [SerializeField]
    private SandwichFilling m_SandwichFillingPrefab;
    [SerializeField]
    private FillingOption m_topSliceOption;
    [SerializeField]
    private FillingOption m_goldenBeanOption;
    [SerializeField]
    private FillingOption[] m_fillingOptions;
    [SerializeField]
    private GameManager m_gameManager;
    [SerializeField]
    private ElveDor m_elveDor;
    [SerializeField]
    private CrazyMachine m_crazyMachine;
    [SerializeField]
    private float m_newSandwichFillingDistance = 1f;
    [SerializeField]
    private float m_minNewSandwichFillingDistance = 0.1f;
    [SerializeField]
    private float m_minX = -1.2f;
    [SerializeField]
    private float m_maxX = 1.2f;
    [SerializeField]
    private float m_zOffset = -0.1f;
    [SerializeField]
    private float m_spawnY = 7.5f;
    [SerializeField]
    private float m_firstDropDelay = 1f;

    private void FixedUpdate()
    {
        if (m_isSpawning)
        {
            m_spawnTimer += Time.deltaTime;

            if (m_spawnTimer >= m_spawnInterval)
            {
                // Subtracting rather than zeroing carries any overshoot into the next wait.
                m_spawnTimer -= m_spawnInterval;
                SpawnSandwichFilling();
            }
        }
    }

    public void StartSpawning(int a_numberToSpawn)
    {
        m_lastFilling = null;
        // Round sizes map to settings by index, and larger counts reuse the last setting; with 5
        // settings, for example, 3 pieces use index 2 and 9 pieces use index 4.
        int difficultyIndex = a_numberToSpawn - 1;

        if (difficultyIndex > m_levelDifficultySettings.Length - 1)
            difficultyIndex = m_levelDifficultySettings.Length - 1;

        m_difficulty = m_levelDifficultySettings[difficultyIndex];

        // The first piece waits m_firstDropDelay; after that, each spawn sets the wait before the
        // next one.
        m_spawnInterval = m_firstDropDelay;
        m_isSpawning = true;
        // One extra piece is spawned so the round ends with the top slice.
        m_numRemaining = a_numberToSpawn + 1;
        m_numSpawned = 0;
        m_spawnTimer = 0f;
    }

    public void LoseGame()
    {
        m_isSpawning = false;
    }

    private void Awake()
    {
        m_goldenBeanCounter = UnityEngine.Random.Range(goldenBeanDropRateMin, goldenBeanDropRateMax);
    }

    private void SpawnSandwichFilling()
    {
        // update spawn interval
        if (m_numSpawned <= m_difficulty.initialRateUntilTurn)
        {
            m_spawnInterval = m_difficulty.initialRate;
        }
        else if (m_numSpawned >= m_difficulty.finalRateAtTurn)
        {
            m_spawnInterval = m_difficulty.finalRate;
        }
        else
        {
            // Linear blend between the two turns. With an initial rate of 1.0 until turn 5 and a
            // final rate of 0.5 at turn 15, turn 10 gives 5/10 = 0.5 and an interval of 0.75.
            int turnEffectedCount = m_numSpawned - m_difficulty.initialRateUntilTurn;
            int turnEffectRequired = m_difficulty.finalRateAtTurn - m_difficulty.initialRateUntilTurn;
            float interpolationPercentage = (float)turnEffectedCount / (float)turnEffectRequired;
            float effectRequired = m_difficulty.finalRate - m_difficulty.initialRate;
            m_spawnInterval = m_difficulty.initialRate + (interpolationPercentage * effectRequired);
        }

        // update max rotation
        float newMaxRotation = 0f;
        if (m_numSpawned <= m_difficulty.initialMaxRotationUntilTurn)
        {
            newMaxRotation = m_difficulty.initialMaxRotation;
        }
        else if (m_numSpawned >= m_difficulty.finalMaxRotationAtTurn)
        {
            newMaxRotation = m_difficulty.finalMaxRotation;
        }
        else
        {
            int turnEffectedCount = m_numSpawned - m_difficulty.initialMaxRotationUntilTurn;
            int turnEffectRequired = m_difficulty.finalMaxRotationAtTurn - m_difficulty.initialMaxRotationUntilTurn;
            float interpolationPercentage = (float)turnEffectedCount / (float)turnEffectRequired;
            float effectRequired = m_difficulty.finalMaxRotation - m_difficulty.initialMaxRotation;
            newMaxRotation = m_difficulty.initialMaxRotation + (interpolationPercentage * effectRequired);
        }

        FillingOption option = null;
        bool isTopSlice = m_numRemaining == 1;
        bool isGoldenBean = false;

        if (isTopSlice)
        {
            option = m_topSliceOption;
        }
        else
        {
            List<FillingOption> unlockableFillings = new List<FillingOption>();
            foreach (var filling in m_fillingOptions)
            {
                if (filling.unlockLevel <= m_gameManager.Level)
                    unlockableFillings.Add(filling);
            }

            option = unlockableFillings[Random.Range(0, unlockableFillings.Count)];
            // Only regular fillings advance the counter. When it reaches zero, the golden bean
            // replaces the random pick and a new count is drawn; the upper bound of the integer
            // Random.Range is exclusive.
            m_goldenBeanCounter--;

            if (m_goldenBeanCounter <= 0)
            {
                isGoldenBean = true;
                option = m_goldenBeanOption;
                m_goldenBeanCounter = UnityEngine.Random.Range(goldenBeanDropRateMin, goldenBeanDropRateMax);
            }
        }

        SandwichFilling newFilling;

        // Top slices always use the shared prefab; other options use their own prefab when one is
        // set.
        if (option.sandwichFillingPrefab != null && !isTopSlice)
        {
            newFilling = Instantiate(option.sandwichFillingPrefab);
        }
        else
        {
            newFilling = Instantiate(m_SandwichFillingPrefab);
        }

        float basePosX = 0f;
        if (m_lastFilling != null)
            basePosX = m_lastFilling.transform.position.x;
        else
            basePosX = m_elveDor.transform.position.x;

        // The new piece moves a random distance left or right of the previous piece, or of
        // ElveDor's x for the first piece.
        float newXDirection = (Random.value > .5f) ? 1f : -1f;

        float xDelta = Random.Range(m_minNewSandwichFillingDistance, m_newSandwichFillingDistance) * newXDirection;
        float newPosX = basePosX + xDelta;

        float randomFillingWithinBoundsPercentage = 0.5f;
        // Half the time, an out-of-range x is clamped to the edge. Otherwise it is mirrored to the
        // other side of the base: a base of -1.0 with a delta of -0.5 gives -1.5, which is below
        // -1.2, so it becomes -0.5.
        if (Random.value < randomFillingWithinBoundsPercentage)
        {
            newPosX = Mathf.Clamp(newPosX, m_minX, m_maxX);
        }
        else
        {
            if (newPosX < m_minX)
                newPosX = basePosX + Mathf.Abs(xDelta);

            if (newPosX > m_maxX)
                newPosX = basePosX - Mathf.Abs(xDelta);
        }

        // Spawns at a fixed height above the camera, with depth stepping by m_zOffset per piece;
        // with the default, that is -0.1 for the first piece and -0.3 for the third.
        newFilling.transform.position = new Vector3(newPosX, m_spawnY + Camera.main.transform.position.y, (m_numSpawned+1) * m_zOffset);
        newFilling.SetFillingOption(option, isTopSlice, isGoldenBean);

        m_gameManager.AddSandwichFilling(newFilling);
        m_crazyMachine.FireSandwichFilling(option);

        m_numRemaining--;
        m_numSpawned++;

        if (m_numRemaining == 0)
            m_isSpawning = false;

        if (!isTopSlice)
        {
            if (Random.value <= .5f)
            {
                newMaxRotation = -newMaxRotation;
            }

            // The tilt is a random angle between zero and the signed maximum, so pieces lean
            // either way; top slices keep the prefab's rotation.
            newFilling.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, newMaxRotation));
        }

        m_lastFilling = newFilling;
    }
}

/// <summary>
/// Inspector-editable description of a filling: its sprite, the level from which it can be picked,
/// and an optional prefab that replaces the shared one.
/// </summary>
[System.Serializable]
public class FillingOption
{
    public Sprite sprite;
    public int unlockLevel;
    public SandwichFilling sandwichFillingPrefab;
}
