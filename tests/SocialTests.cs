/*
 * Checks that achievements and leaderboard scores reach both the Social platform and Firebase
 * Analytics. Wins and logged statistics unlock achievements by id, and the unlock events carry the
 * id and name. Authentication callbacks run only once sign-in has happened, and leaderboard values
 * are sent as whole numbers. UnlockedIds collects the ids of logged unlock events in the order
 * they were logged.
 */
using System.Linq;
using UnityEngine;
using Firebase.Analytics;
using PriraRen.Skeleton;
using Xunit;

public class SocialTests
{
    static string[] UnlockedIds()
    {
        // The cast assumes achievement_id is stored as a string.
        return FirebaseAnalytics.LoggedEvents.Where(e => e.Name == "unlock_achievement").Select(e => (string)e.Parameters["achievement_id"]).ToArray();
    }

    [Fact]
    public void WinningLevelOneReportsItsAchievementAndLogsItsIdAndName()
    {
        Game.Boot();
        // Seeding Random makes the level played during the 10 simulated seconds repeatable.
        Random.InitState(1);
        Program.Press("Tap to make sandwich");
        Engine.Run(10f);

        // 100.0 is full progress, the value Social holds for an unlocked achievement.
        Assert.Equal(100.0, Social.Achievements["android.level1"]);
        var t_event = Assert.Single(FirebaseAnalytics.LoggedEvents, e => e.Name == "unlock_achievement");
        Assert.Equal("android.level1", t_event.Parameters["achievement_id"]);
        Assert.Equal("First Sandwich", t_event.Parameters["achievement_name"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnlyAnExactValueOfTheSameTypeUnlocksAndSignedOutItIsOnlyLogged()
    {
        Game.Boot();
        BeanAchievementManager t_achievements = Object.FindObjectOfType<BeanAchievementManager>();
        // COIN 11 misses the exact value 10, and SCORE 10 has the value but the wrong type, so
        // neither unlocks.
        t_achievements.LogStatistic(AchievementType.COIN, 11);
        t_achievements.LogStatistic(AchievementType.SCORE, 10);
        Assert.Empty(Social.Achievements);
        Assert.Empty(UnlockedIds());

        t_achievements.LogStatistic(AchievementType.COIN, 10);
        Assert.Equal(new[] { "android.coin10" }, Social.Achievements.Keys);

        // Per the test's name, Reset leaves the player signed out; the UNLOCK 2 event is still
        // logged, and the log keeps coin10, giving both ids in order.
        Social.Reset();
        t_achievements.LogStatistic(AchievementType.UNLOCK, 2);
        Assert.Equal(new[] { "android.coin10", "android.unlock2" }, UnlockedIds());
    }

    [Fact]
    public void CallbackAddedBeforeInitIsDroppedAndOneAddedAfterSignInRunsAtOnce()
    {
        int t_before = 0;
        int t_after = 0;
        // The stand-in's Authenticate answers at once, within SocialManager.Init, so no callback
        // can be added between Init and sign-in: one added before Init is dropped, as written.
        Engine.Reset(Game.FreshDevice());
        // Added after Engine.Reset but before the scenes start, so SocialManager.Init runs after
        // it.
        SocialManager.AddOnAuthenticateCallback(() => t_before++);
        Scenes.Register();
        Engine.Start();
        Engine.Run(5f);
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(0, t_before);

        // Sign-in is already done, so this callback runs at once, inside this call.
        SocialManager.AddOnAuthenticateCallback(() => t_after++);
        Assert.Equal(1, t_after);
    }

    [Fact]
    public void LeaderboardScoreIsTruncatedTowardZero()
    {
        Game.Boot();
        // 12.9 becomes 12, not the 13 that rounding would give.
        SocialManager.SendLeaderboardEvent("android.levels", 12.9f);
        Assert.Equal(("android.levels", 12L), Assert.Single(Social.Scores));
    }
}
