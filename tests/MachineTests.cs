/*
 * Drives the island scene through Game's typed commands and checks the rendered screen text for
 * interaction tips, pickups, machines, collectibles and cheat keys. Most tests start from Play,
 * use rightShift+k+N presses to add inventory stacks, and use Turn to swing the view between
 * machines. Each test owns a Game and disposes it to stop the host, and the assembly runs tests
 * one at a time.
 */
using System.Threading;
using Inventory;
using UnityEngine;
using Xunit;

/// <summary>Interaction, items, the machines, collectibles and cheat keys.</summary>
public class MachineTests
{
    /// <summary>
    /// Builds a Game, optionally seeded with preferences text, and clicks past the main menu into
    /// play.
    /// </summary>
    private static Game Play(string prefs = null)
    {
        var game = new Game(prefs);
        game.Do("click btnPlay");
        return game;
    }

    [Fact]
    public void TipShowsKeyDenyMarkAndRequirements()
    {
        // At spawn the butter maker is in view: with no milk the tip shows X and a red 0/3, and
        // after the milk cheat it shows E and 3/3. Looking up 60 degrees clears the tip.
        using var game = Play();
        Assert.Contains("X You need Milk to make Butter", game.Screen);
        Assert.Contains("0/3 (red) Milk", game.Screen);
        game.Do("press rightShift+k+1");
        Assert.Contains("E Make Butter", game.Screen);
        Assert.Contains("3/3 Milk", game.Screen);
        Assert.DoesNotContain("(red)", game.Screen);
        Assert.DoesNotContain("Make Butter", game.Turn(0f, -60f));
        Assert.Contains("E Check Freezer", game.Turn(60f, 60f));
        // A second game with Interact rebound to J shows the tip with blank key text, and pressing
        // J makes butter, which takes the 3 Milk.
        using var rebound = new Game();
        rebound.Do("click btnSettings", "click Interact/btnBind", "press j", "click btnBack", "click btnPlay", "press rightShift+k+1");
        Assert.Contains("  Make Butter", rebound.Screen);
        Assert.DoesNotContain("3 Milk", rebound.Do("press j"));
    }

    [Fact]
    public void ItemsHoverAndMilkFliesToThePlayer()
    {
        using var game = Play();
        game.Do("press rightShift+k+1");
        var milk = InventorySystem.instance.inventory[0].item;
        new ItemStack(milk, 2).SpawnAt(GameObject.Find("ButterSpawner").transform);
        game.Do("wait 0.2");
        var item = Game.Find<ItemObject>().transform;
        // Position and yaw are sampled 0.2 s after spawning and compared 0.5 s later, showing the
        // item bobs and spins.
        var (y, turn) = (item.position.y, item.eulerAngles.y);
        Assert.Contains("E Pick Up Milk", game.Do("wait 0.5"));
        Assert.NotEqual(y, item.position.y);
        Assert.NotEqual(turn, item.eulerAngles.y);
        // Walking forward pulls the item in: 3 cheat milk plus 2 spawned give 5, and the item
        // object is gone.
        game.Do("hold w 0.5", "wait 0.5");
        Assert.Contains("5 Milk", game.Screen);
        Assert.Null(Game.Find<ItemObject>());
    }

    [Fact]
    public void ButterMakerTurnsThreeMilkIntoButter()
    {
        using var game = Play();
        game.Do("press rightShift+k+1", "press e");
        Assert.DoesNotContain("3 Milk", game.Screen);
        Assert.Contains("E Pick Up Butter", game.Do("wait 3.1"));
        // Leading blanks and the trailing newline match a Butter line with no count in front.
        Assert.Contains("  Butter\n", game.Do("press e"));
        Assert.Contains("X You need Milk to make Butter", game.Screen);
    }

    [Fact]
    public void CuttingBoardCutsWhileHeldAndGivesButterBackOnEarlyRelease()
    {
        using var game = Play();
        // Two cheats give 2 Butter, which the board takes while E is held. Releasing after 1 s
        // returns it within 0.1 s, but a 2.5 s hold finishes the cut and the butter stays gone.
        game.Do("press rightShift+k+2", "press rightShift+k+2");
        Assert.Contains("E Cut Bullets", game.Turn(30f));
        Assert.Contains("Hold to keep cutting", game.Do("hold e 1"));
        Assert.DoesNotContain("2 Butter", game.Screen);
        Assert.Contains("2 Butter", game.Do("wait 0.1"));
        game.Do("hold e 2.5");
        Assert.Contains("E Pick Up Raw Bullet", game.Do("wait 0.1"));
        Assert.Contains("9 Raw Bullet", game.Do("press e"));
        Assert.DoesNotContain("2 Butter", game.Screen);
    }

    [Fact]
    public void FreezerFreezesRawBulletsIntoReserveAmmo()
    {
        using var game = Play();
        game.Do("press rightShift+k+3");
        Assert.Contains("E Swap Bullets in Freezer", game.Turn(60f));
        game.Do("press e");
        Assert.DoesNotContain("Raw Bullet", game.Screen);
        Assert.Contains("FridgeTimer: 2", game.Screen);
        // Polls in wall-clock time, at most 100 sleeps of 100 ms, until the freezer reports frozen
        // bullets.
        for (int i = 0; i < 100 && Game.Find<Prefabs.Machinery.Freezer>().getFrozenBulletsCount() == 0; i++) Thread.Sleep(100);
        Assert.Contains("FridgeTimer: !", game.Do("wait 3"));
        // Collecting moves the frozen bullets into reserve: 5/79 against the 5/69 that a default
        // round starts with.
        Assert.Contains("5/79", game.Do("press e"));
        Assert.DoesNotContain("FridgeTimer", game.Screen);
    }

    [Fact]
    public void CraftingTableNeedsAllThreeFragments()
    {
        using var game = Play();
        game.Do("press rightShift+k+4", "press rightShift+k+5");
        Assert.Contains("X Some fragments appear to be missing", game.Turn(90f));
        // Pressing E at the incomplete table lists the missing third fragment in red; k+6 supplies
        // it.
        Assert.Contains("0/1 (red) Key Fragment 3", game.Do("press e"));
        Assert.Contains("E Combine fragments to craft a key", game.Do("press rightShift+k+6"));
        game.Do("press e");
        Assert.Contains("  Key\n", game.Screen);
        Assert.DoesNotContain("  Key Fragment", game.Screen);
    }

    [Fact]
    public void FlameBurnsMedkitHealsAndRestocksColorChangerPaints()
    {
        using var game = Play();
        Assert.Contains("E Burn yourself", game.Turn(-30f));
        Assert.Contains("Health 80%", game.Do("press e"));
        Assert.Contains("E Heal yourself", game.Turn(150f));
        // The medkit heals once, then refuses until it restocks, which happens within 5 s.
        Assert.Contains("X Wait until the medkit is restocked", game.Do("press e"));
        Assert.Contains("E Heal yourself", game.Do("wait 5"));
        Assert.Contains("Health 96%", game.Screen);
        var changer = GameObject.Find("ColorChanger");
        var color = changer.GetComponent<MeshRenderer>().material.color;
        Assert.Contains("E Change to a random colour", game.Turn(120f));
        Assert.Contains("Looking at: ColorButton", game.Screen);
        game.Do("press e");
        Assert.NotEqual(color, changer.GetComponent<MeshRenderer>().material.color);
        // Retargets the color button's delegator to the butter maker; mouse 0 0 refreshes the
        // screen without turning.
        GameObject.Find("ColorButton").GetComponent<InteractionDelegator>().Set("target", Game.Find<ButterMilkMaker>());
        Assert.Contains("X You need Milk to make Butter", game.Do("mouse 0 0"));
    }

    [Fact]
    public void CrystalIsDiscoveredOnceAndSaved()
    {
        string prefs;
        using (var game = Play())
        {
            Assert.Contains("E Discover Blue Crystal", game.Turn(-90f));
            game.Turn(0f, -60f);
            // Pressing E with the crystal out of view discovers nothing.
            Assert.DoesNotContain("You found", game.Do("press e"));
            game.Turn(0f, 60f);
            Assert.Contains("You found Blue Crystal", game.Do("press e"));
            Assert.Contains("(1/3 collectibles discovered)", game.Screen);
            prefs = System.IO.File.ReadAllText(PlayerPrefs.FilePath);
        }
        using (var game = new Game(prefs))
        {
            Assert.Contains("(image lit) (image dim) (image dim)", game.Screen);
            game.Do("click btnPlay");
            game.Turn(-90f);
            Assert.Contains("You have already found this crystal", game.Do("press e"));
        }
    }

    [Fact]
    public void CheatKeysAddTheSixStacksAndOneDeletesPreferences()
    {
        using var game = new Game();
        // On Hard, rightShift+2 deletes the preferences, so difficulty reads back as the -1
        // default.
        game.Do("click btnHard", "click btnPlay", "press rightShift+2");
        Assert.DoesNotContain("  Butter\n", game.Screen);
        for (int i = 1; i <= 6; i++) game.Do($"press rightShift+k+{i}");
        foreach (var line in new[] { "3 Milk", "Butter", "10 Raw Bullet", "Key Fragment 1", "Key Fragment 2", "Key Fragment 3" })
            Assert.Contains(line, game.Screen);
        Assert.Equal(-1, PlayerPrefs.GetInt("difficulty", -1));
    }
}
