/*
 * Exercises the wallpaper store and its analytics events. It covers buying a theme with enough
 * coins, refusing one without, keeping coins, unlocks and the chosen theme across boots of one
 * data folder, and random theme rolls. OpenStore boots a fresh device, goes HOME then Store, sets
 * the currency directly and returns the loader the tests read back. Wallpaper, WallpaperUnlocks
 * and Events read the scene, the save data and the Firebase log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DalmeTor.OneTapUI;
using Firebase.Analytics;
using Xunit;

public class StoreTests
{
    /// <summary>Boots a fresh device, opens HOME then the store, and gives a_coins.</summary>
    static GameDataLoader OpenStore(int a_coins)
    {
        Game.Boot();
        OneTapManager.Instance.OpenPanel(PanelID.HOME);
        // Checks that the press succeeded and that the store is now the current panel before coins
        // are set.
        Assert.StartsWith("pressed", Program.Press("Store"));
        Assert.Equal(PanelID.STORE, Program.CurrentPanel().ID);
        GameDataLoader t_loader = OneTapManager.Instance.gameDataLoader;
        // Coins are set after the store opens, overwriting whatever the boot loaded.
        t_loader.Currency = a_coins;
        return t_loader;
    }

    static string Wallpaper(string a_name = "Wallpaper1")
    {
        // The sprite's name matches the theme name, so tests compare it with theme names.
        return GameObject.Find(a_name).GetComponent<SpriteRenderer>().sprite.name;
    }

    static int WallpaperUnlocks()
    {
        return Object.FindObjectOfType<SaveManager>().GetData().wallpaperUnlocks;
    }

    static List<Dictionary<string, object>> Events(string a_name)
    {
        return FirebaseAnalytics.LoggedEvents.Where(e => e.Name == a_name).Select(e => e.Parameters).ToList();
    }

    [Fact]
    public void UnlockWithEnoughCoinsSpendsUnlocksSavesAndSetsTheWallpapers()
    {
        // PICNIC costs 25, so 30 leaves 5, and the spend event logs 25 as a long along with one
        // wallpaper unlock.
        GameDataLoader t_loader = OpenStore(30);
        Program.Press("PICNIC");

        Assert.Equal(5, t_loader.Currency);
        Assert.True(t_loader.GetItem("PICNIC").isUnlocked);
        Assert.Equal(1, WallpaperUnlocks());
        Assert.Equal("PICNIC", Wallpaper("Wallpaper1"));
        Assert.Equal("PICNIC", Wallpaper("Wallpaper2"));
        Assert.Equal("PICNIC", GameObject.Find("StoreBackground").GetComponent<UnityEngine.UI.Image>().sprite.name);
        var t_spend = Assert.Single(Events("spend_virtual_currency"));
        Assert.Equal("PICNIC", t_spend["item_name"]);
        Assert.Equal(25L, t_spend["value"]);
        Assert.Equal(1L, t_spend["themes_unlocked"]);

        // Once unlocked, choosing it again only selects it.
        Program.Press("KITCHEN");
        // Selecting KITCHEN first makes this press observable: PICNIC is selected again while
        // coins, unlock count and spend events stay unchanged.
        Program.Press("PICNIC");
        Assert.Equal(5, t_loader.Currency);
        Assert.Equal(1, WallpaperUnlocks());
        Assert.Single(Events("spend_virtual_currency"));
        Assert.Equal("PICNIC", Wallpaper());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TooFewCoinsChangesNothing()
    {
        // 24 is one coin short of PICNIC's 25; KITCHEN is chosen first so the unchanged wallpaper
        // shows the refused purchase did not switch themes.
        GameDataLoader t_loader = OpenStore(24);
        Program.Press("KITCHEN");
        Program.Press("PICNIC");

        Assert.Equal(24, t_loader.Currency);
        Assert.False(t_loader.GetItem("PICNIC").isUnlocked);
        Assert.Equal(0, WallpaperUnlocks());
        Assert.Equal("KITCHEN", Wallpaper());
        Assert.Empty(Events("spend_virtual_currency"));
    }

    [Fact]
    public void CoinsUnlocksAndThemeAreKeptAcrossStartsAndStartTheSession()
    {
        // The first session starts with the RANDOM theme, which shows KITCHEN while it is the only
        // theme unlocked.
        string t_data = Game.Boot();
        Assert.Equal("RANDOM", Assert.Single(Events("level_start"))["theme_name"]);
        Assert.Equal("KITCHEN", Wallpaper());
        OneTapManager.Instance.OpenPanel(PanelID.HOME);
        Program.Press("Store");
        OneTapManager.Instance.gameDataLoader.Currency = 30;
        Program.Press("PICNIC");

        // Rebooting the same data folder must restore the 5 coins and the unlock, and the new
        // session starts with PICNIC, the theme the purchase selected.
        Game.Boot(t_data);
        GameDataLoader t_loader = OneTapManager.Instance.gameDataLoader;
        Assert.Equal(5, t_loader.Currency);
        Assert.True(t_loader.GetItem("PICNIC").isUnlocked);
        Assert.Equal(1, WallpaperUnlocks());
        Assert.Equal("PICNIC", Events("level_start").Last()["theme_name"]);
        Assert.Equal("PICNIC", Wallpaper());
    }

    [Fact]
    public void RandomNeverRollsTheSameThemeTwiceInARowWithTwoUnlocked()
    {
        // 25 coins is exactly PICNIC's price, leaving two unlocked themes for RANDOM to pick from.
        OpenStore(25);
        Program.Press("PICNIC");
        // Seed 7 makes the eight rolls repeatable; with two themes and no repeats allowed, the
        // rolls must alternate.
        Random.InitState(7);
        var t_rolls = new List<string>();
        for (int i = 0; i < 8; i++)
        {
            Program.Press("RANDOM");
            t_rolls.Add(Wallpaper());
        }
        Assert.All(t_rolls, a_roll => Assert.Contains(a_roll, new[] { "KITCHEN", "PICNIC" }));
        for (int i = 1; i < t_rolls.Count; i++)
        {
            Assert.NotEqual(t_rolls[i - 1], t_rolls[i]);
        }
    }

    [Fact]
    public void ExplicitSelectionLogsTheUnlockCountLessRandom()
    {
        OpenStore(25);
        // KITCHEN alone: 1 unlocked theme, short of the achievement's 2.
        Program.Press("KITCHEN");
        Assert.DoesNotContain(Events("unlock_achievement"), e => (string)e["achievement_name"] == "Redecorated");

        // Buying PICNIC makes two unlocked and logs Redecorated; RANDOM is not an explicit
        // selection; KITCHEN logs it again, giving 2.
        Program.Press("PICNIC");
        Program.Press("RANDOM");
        Program.Press("KITCHEN");
        Assert.Equal(2, Events("unlock_achievement").Count(e => (string)e["achievement_name"] == "Redecorated"));
    }
}
