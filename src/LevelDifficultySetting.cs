/*
 * Serializable settings holding two ramps, one for rate and one for maximum rotation, each as a
 * starting value held until a turn and a final value reached at a turn.
 */
using UnityEngine;
using PriraRen.Skeleton;

[System.Serializable]
public class LevelDifficultySetting
{
    // Linear interpolate between these values
    public float initialRate;
    public int initialRateUntilTurn;
    public float finalRate;
    public int finalRateAtTurn;
    public float initialMaxRotation;
    public int initialMaxRotationUntilTurn;
    public float finalMaxRotation;
    public int finalMaxRotationAtTurn;
}
