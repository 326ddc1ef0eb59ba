/// <summary>
/// Three kinds of achievement, one per value: score, coin and unlock.
/// </summary>
public enum AchievementType
{
    SCORE,
    COIN,
    UNLOCK
}
