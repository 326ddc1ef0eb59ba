/*
 * Plays real rounds by steering the character with the arrow keys, and checks levels, saves, stack
 * labels, the camera, spawner timing, golden beans and how the stack is parented. Start boots,
 * seeds Random, fixes the spawner's golden bean counter so every run gets the same fillings, and
 * starts a round. Play is the frame-by-frame steering loop that the tests wait on. Shown, Saved,
 * Panel and GoReports read a UI text, the saved JSON, the open panel and the level_complete
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DalmeTor.OneTapUI;
using Firebase.Analytics;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Set by Start and read by Play and the tests; the assembly attribute in Game.cs turns off
    /// parallel runs, so no two tests share it at once.
    /// </summary>
    static GameManager s_game;

    /// <summary>Boots a fresh device and taps to make a sandwich.</summary>
    static void Start()
    {
        Game.Boot();
        UnityEngine.Random.InitState(4);
        // The spawner rolled its golden bean countdown before the seed: the run would vary with it.
        Scenes.Set(UnityEngine.Object.FindObjectOfType<SandwichFillingSpawner>(), ("m_goldenBeanCounter", 4));
        s_game = UnityEngine.Object.FindObjectOfType<GameManager>();
        Program.Press("Tap to make sandwich");
    }

    /// <summary>
    /// Steers the top of the stack under (or well away from) the nearest falling filling until
    /// a_done holds; false when a_seconds pass first.
    /// </summary>
    static bool Play(Func<bool> a_done, bool a_catch = true, float a_seconds = 60f)
    {
        ElveDor t_elveDor = UnityEngine.Object.FindObjectOfType<ElveDor>();
        Rigidbody2D t_body = t_elveDor.GetComponent<Rigidbody2D>();
        bool t_done = false;
        // The frame cap is a_seconds / FrameTime, so Play returns false once the time runs out.
        for (int t_frame = 0; !t_done && t_frame < a_seconds / Engine.FrameTime; t_frame++)
        {
            SandwichFilling t_target = s_game.GetClosestFallingFilling();
            // Predicts where the character will be 0.3 s ahead from its velocity, so keys are
            // released before it overshoots.
            float t_x = t_elveDor.transform.position.x + t_body.velocity.x * 0.3f;
            // The stack top sits off the character's centre, so this offset lines up the top of
            // the stack, not the character, under the filling.
            float t_topOffset = Program.StackTop(t_elveDor).position.x - t_elveDor.transform.position.x;
            // With nothing falling, the goal is the predicted position and no key is pressed. With
            // a_catch false, the goal moves 2.5 units right so the filling misses.
            float t_goal = t_target == null ? t_x : t_target.transform.position.x - t_topOffset + (a_catch ? 0f : 2.5f);
            // The 0.1 dead band stops the keys from flickering. Example: with goal 1.0 and
            // predicted 0.95, neither key is pressed.
            Input.SetKey(KeyCode.LeftArrow, t_goal < t_x - 0.1f);
            Input.SetKey(KeyCode.RightArrow, t_goal > t_x + 0.1f);
            Engine.Step();
            t_done = a_done();
        }
        // The keys are released so later engine steps don't keep moving the character.
        Input.SetKey(KeyCode.LeftArrow, false);
        Input.SetKey(KeyCode.RightArrow, false);
        return t_done;
    }

    static string Shown(string a_name)
    {
        Text t_text = Engine.FindAll<Text>().FirstOrDefault(a_text => a_text.name == a_name);
        // Returns null when no Text has that name.
        return t_text == null ? null : t_text.text;
    }

    static SaveData Saved()
    {
        return JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("SaveData"));
    }

    static PanelID Panel()
    {
        return Program.CurrentPanel().ID;
    }

    static List<Dictionary<string, object>> GoReports()
    {
        return FirebaseAnalytics.LoggedEvents.Where(a_event => a_event.Name == "level_complete").Select(a_event => a_event.Parameters).ToList();
    }

    [Fact]
    public void WinningLevelOneSavesAndShowsLevelTwoWhoseCatchesCountDown()
    {
        Start();
        // Level 1 shows YUM! before level 2 begins; reaching level 2 saves level 2 and a best
        // score of 2.
        Assert.True(Play(() => Shown("StackCountText") == "YUM!"));
        Assert.True(Play(() => s_game.Level == 2));
        Assert.Equal(2, Saved().levelNum);
        Assert.Equal("LEVEL\n2", Shown("LevelText"));
        Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(PanelID.GAMEPLAY, Panel());

        var t_labels = new List<string>();
        Assert.True(Play(() =>
        {
            string t_label = Shown("StackCountText");
            if (t_labels.LastOrDefault() != t_label)
            {
                t_labels.Add(t_label);
            }
            return s_game.Level == 3;
        }));
        // During level 2 the label counts down 2 and then 1 between two YUM! labels, which the
        // loop records only when the label changes.
        Assert.Equal(new[] { "YUM!", "2", "1", "YUM!" }, t_labels);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DropOpensHomeKeepsTheLevelAndReportsTheGo()
    {
        Start();
        Assert.True(Play(() => s_game.Level == 2));
        // Steering away until HOME leaves the level at 2 and saves one play. It also sends one
        // level_complete report with score 2, one level up and a high score.
        Assert.True(Play(() => Panel() == PanelID.HOME, a_catch: false));
        Assert.Equal(2, s_game.Level);
        Assert.Equal("LEVEL\n2", Shown("LevelText"));
        Assert.Equal(2, Saved().levelNum);
        Assert.Equal(1, Saved().numPlays);
        Dictionary<string, object> t_go = Assert.Single(GoReports());
        Assert.Equal(2L, Convert.ToInt64(t_go["score"]));
        Assert.Equal(1L, Convert.ToInt64(t_go["levelup_count"]));
        Assert.Equal("true", t_go["high_score"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CameraPansUpOnALossThatTheStackOutlivesThenDownOnReplay()
    {
        Start();
        CameraManager t_camera = UnityEngine.Object.FindObjectOfType<CameraManager>();
        Assert.True(Play(() => s_game.CurrentTopSandwichFilling != null));
        // A second physics step before the frame ends sees the loss with the stack still standing.
        t_camera.LoseGame();
        Engine.Run(0.5f);
        // A camera height between 5 and 12 after 0.5 s shows it panned up.
        Assert.InRange(t_camera.transform.position.y, 5f, 12f);

        Assert.True(Play(() => Panel() == PanelID.HOME, a_catch: false));
        Engine.Run(3f);
        // Replay brings the camera back to following the stack at a height of about 0.
        Program.Press("Replay");
        Engine.Run(4f);
        Assert.Equal(CameraManager.CameraState.FollowingSandwich, t_camera.CurrentState);
        Assert.InRange(t_camera.transform.position.y, -0.1f, 0.1f);
    }

    [Fact]
    public void ReplayOnHomeStartsTheSameLevelWithFreshCounts()
    {
        Start();
        Play(() => s_game.Level == 2);
        Assert.True(Play(() => Panel() == PanelID.HOME, a_catch: false));
        // After a loss HOME shows YUM!, and Replay restarts level 2 rather than level 1.
        Assert.Equal("YUM!", Shown("StackCountText"));
        Program.Press("Replay");
        Assert.Equal(PanelID.GAMEPLAY, Panel());
        Assert.Equal("LEVEL\n2", Shown("LevelText"));
        Assert.True(Play(() => Shown("StackCountText") == "2"));
        Assert.True(Play(() => Panel() == PanelID.HOME, a_catch: false));

        Assert.Equal(2, s_game.Level);
        Assert.Equal(2, Saved().numPlays);
        // In the second report, score 2 only equals the earlier best of 2, so there is no level up
        // and no high score.
        Dictionary<string, object> t_go = GoReports()[1];
        Assert.Equal(2L, Convert.ToInt64(t_go["score"]));
        Assert.Equal(0L, Convert.ToInt64(t_go["levelup_count"]));
        Assert.Equal("false", t_go["high_score"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CaughtGoldenBeanAddsOneCoin()
    {
        Start();
        Assert.True(Play(() => s_game.CurrentTopSandwichFilling != null && s_game.CurrentTopSandwichFilling.IsGoldenBean, a_seconds: 120f));
        // On a fresh device a caught golden bean takes the coins from 0 to 1, and the label shows
        // it.
        Assert.Equal(1, OneTapManager.Instance.gameDataLoader.Currency);
        Assert.Equal("1", Shown("Coins"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpawnerSpeedsUpAlongItsRowAndEndsWithTheTopSlice()
    {
        Game.Boot();
        UnityEngine.Random.InitState(4);
        // The expected times follow the fast row only.
        var t_slow = new LevelDifficultySetting { initialRate = 5f, initialRateUntilTurn = 9, finalRate = 5f, finalRateAtTurn = 9 };
        var t_fast = new LevelDifficultySetting { initialRate = 1f, initialRateUntilTurn = 1, finalRate = 0.2f, finalRateAtTurn = 5 };
        SandwichFillingSpawner t_spawner = Scenes.Set(UnityEngine.Object.FindObjectOfType<SandwichFillingSpawner>(),
            ("m_levelDifficultySettings", new[] { t_slow, t_fast }));
        float t_start = Time.time;
        t_spawner.StartSpawning(6);
        var t_spawned = new List<(SandwichFilling filling, float time)>();
        for (int t_frame = 0; t_frame < 7f / Engine.FrameTime; t_frame++)
        {
            Engine.Step();
            // New fillings are found by object identity on each frame and stamped with the time
            // since spawning began.
            foreach (SandwichFilling t_new in Engine.FindAll<SandwichFilling>().Where(a_new => !t_spawned.Any(a_old => a_old.filling == a_new)).ToList())
            {
                t_spawned.Add((t_new, Time.time - t_start));
            }
        }

        // The first drop waits 1 s; then 1 s up to turn 1, 1 -> 0.2 s from turn 1 to 5.
        float[] t_expected = { 1f, 2f, 3f, 3.8f, 4.4f, 4.8f, 5f };
        // StartSpawning(6) gives six fillings followed by a top slice, so exactly the seventh drop
        // must be the top slice.
        Assert.Equal(t_expected.Length, t_spawned.Count);
        for (int t_i = 0; t_i < t_expected.Length; t_i++)
        {
            // Each drop may fall 0.03 s either side of its expected time, to allow for frame
            // stepping.
            Assert.InRange(t_spawned[t_i].time, t_expected[t_i] - 0.03f, t_expected[t_i] + 0.03f);
            Assert.Equal(t_i == 6, t_spawned[t_i].filling.IsTopSlice);
        }
        string[] t_level1 = { "Lettuce", "Tomato", "GoldenBean" };
        Assert.All(t_spawned.Take(6), a_spawn => Assert.Contains(a_spawn.filling.GetComponent<SpriteRenderer>().sprite.name, t_level1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FillingLockDepthBelowTheTopIsParentedToTheCharacter()
    {
        Start();
        // With a lock depth of 2, once level 2 shows 1 there are two stacked fillings. The lower
        // one is parented to the character and the top one is not.
        Scenes.Set(s_game, ("lockFillingDepth", 2));
        Play(() => s_game.Level == 2);
        Assert.True(Play(() => Shown("StackCountText") == "1"));
        SandwichFilling[] t_stack = Engine.FindAll<SandwichFilling>().Where(a_filling => a_filling.IsStacked).OrderBy(a_filling => a_filling.transform.position.y).ToArray();
        Assert.Equal(2, t_stack.Length);
        Assert.Equal(UnityEngine.Object.FindObjectOfType<ElveDor>().transform, t_stack[0].transform.parent);
        Assert.Null(t_stack[1].transform.parent);
        Assert.Empty(Engine.Exceptions);
    }
}
