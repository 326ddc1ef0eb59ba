/*
 * Boots from the host's scenes and checks the visible boot results: the loading bar fills, the
 * intro panel opens, the session count rises once per boot on the same data, and a boot phase with
 * no instances still completes and loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DalmeTor.OneTapUI;
using PriraRen.Skeleton;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootFillsTheBarThenOpensIntroAndCountsSessions()
    {
        Engine.Reset(Game.FreshDevice());
        Scenes.Register();
        Engine.Start();
        LoadingScreen t_loading = Object.FindObjectOfType<LoadingScreen>();
        // Steps one frame at a time until the loading screen hides. The 3000-frame cap turns a
        // stuck boot into a failed assert instead of an endless loop.
        while (t_loading.gameObject.activeSelf && Engine.FrameCount < 3000)
        {
            Engine.Step();
        }
        Assert.Equal(1f, t_loading.m_loadingBarFillImage.fillAmount);

        Engine.Run(3f);
        Assert.Equal(PanelID.INTRO, Program.CurrentPanel().ID);
        Assert.Equal(1, SessionManager.Instance.SessionCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SecondBootOnTheSameDataCountsTwoSessions()
    {
        string t_data = Game.Boot();
        // Reusing the same data folder makes the second boot read the count saved by the first and
        // raise it to 2.
        Game.Boot(t_data);
        Assert.Equal(2, SessionManager.Instance.SessionCount);
    }

    [Fact]
    public void PhaseWithNoInstancesStillCompletes()
    {
        Engine.Reset(Game.FreshDevice());
        Engine.AddScene(0, "Boot", () =>
        {
            var t_boot = new GameObject("Boot").AddComponent<BootManager>();
            t_boot.m_loadingScreen = new GameObject("Loading").AddComponent<LoadingScreen>();
            t_boot.m_loadingScreen.m_loadingBarFillImage = t_boot.m_loadingScreen.gameObject.AddComponent<UnityEngine.UI.Image>();
            t_boot.m_includeIntroAnimationScene = false;
            // There is a single phase whose instance list is empty, and the intro scene is off, so
            // completion must come straight from an empty phase and then load scene 1.
            t_boot.m_bootPhases = new List<BootManager.IBootPhase> { new BootManager.IBootPhase { m_iBootInstances = new List<AbstractBootInstance>() } };
        });
        Engine.AddScene(1, "Next", () => new GameObject("Loaded"));
        Engine.Start();
        Engine.Run(0.2f);
        Assert.Equal(BootManager.BootState.COMPLETE, BootManager.state);
        Assert.NotNull(GameObject.Find("Loaded"));
    }
}
