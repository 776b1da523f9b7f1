/*
 * Plays longer scripted sessions through Game's text commands to check damage, regeneration, death
 * and respawn on two difficulties, the boat ending with its credits and return to the menu, and
 * the first-run tutorial highlights. Helpers find a dropped item by id, aim and then chain more
 * commands, and test whether an object is highlighted, meaning it sits on
 * GameController.outlineLayer and carries an Outline component. Chords of rightShift+k and a digit
 * are sent before several scenarios, and their effect is judged only by what follows. The tutorial
 * test runs two Game instances, passing the player prefs text saved by the first into the second.
 */
using System.Linq;
using FPSCharacterController.Scrips;
using Inventory;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UIElements;
using Xunit;

/// <summary>Health and death, the boat ending, the tutorial.</summary>
public class EndingTests
{
    private static Transform Player => GameObject.Find("PlayerHolder").transform;

    /// <summary>
    /// First item in the scene with this id, or null when none is left, so a loop can test the
    /// result as its stop condition.
    /// </summary>
    private static GameObject Dropped(string id) =>
        Object.FindObjectsOfType<ItemObject>().FirstOrDefault(o => o.referenceItem.id == id)?.gameObject;

    /// <summary>
    /// Returns the game so a command chain can follow on the same line.
    /// </summary>
    private static Game Face(Game game, Vector3 target)
    {
        game.Face(target);
        return game;
    }

    /// <summary>
    /// Both conditions are needed: the layer alone or the Outline component alone does not count as
    /// highlighted.
    /// </summary>
    private static bool Lit(GameObject g) => g.layer == GameController.outlineLayer && g.GetComponent<Outline>();

    private static bool Lit(string tag) => Lit(GameObject.FindGameObjectWithTag(tag));

    [Fact]
    public void BurningToDeathOnEasyRespawnsAtTheSpawnKeepingMostFragments()
    {
        using var game = new Game();
        game.Do("click btnEasy", "click btnPlay", "mouse -45 0", "hold s 0.3");
        game.Do("press rightShift+k+2", "press rightShift+k+4", "press rightShift+k+5", "press rightShift+k+6");
        var health = Game.Find<PlayerHealthManager>();
        Game.Find<VignetteController>().GetComponent<Volume>().profile.TryGet(out Vignette vignette);
        // Each press of e here costs 20 health and raises the vignette, which has faded to 0 after
        // 1.2 s; pressing minus raises it again.
        Assert.Contains("Health 80%", game.Do("press e"));
        Assert.True(vignette.intensity.value > 0f);
        game.Do("wait 1.2");
        Assert.Equal(0f, vignette.intensity.value);
        game.Do("press minus");
        Assert.True(vignette.intensity.value > 0f);
        float before = health.health;
        game.Do("wait 5");
        // Regeneration in this run: 5 s adds 0.5 points, that is 0.1 per second, within 0.02.
        Assert.Equal(before + 0.5f, health.health, 0.02f);

        var warning = health.GetComponent<AudioSource>();
        Assert.False(warning.isPlaying);
        // Four more presses bring the shown health to 1%; the warning sound starts within 2 s and
        // the next press kills.
        Assert.Contains("Health 1%", game.Do("press e", "press e", "press e", "press e"));
        game.Do("wait 2");
        Assert.True(warning.isPlaying);
        Assert.Contains("You keep most of your key fragments, other items are lost.", game.Do("press e"));
        var died = Player.position;
        Assert.True(died.z < -1f);

        // Respawn restores full health, empties the inventory and puts the player within 0.1 of
        // (0, 11, 0).
        var screen = game.Do("click btnRespawn");
        Assert.Contains("Health 100%", screen);
        Assert.DoesNotContain("Butter", screen);
        Assert.Empty(InventorySystem.instance.inventory);
        Assert.Equal(100f, health.health, 0.1f);
        Assert.True((Player.position - new Vector3(0f, 11f, 0f)).magnitude < 0.1f);
        var dropped = Object.FindObjectsOfType<ItemObject>().Where(o => o.referenceItem.type == Item.ItemType.KeyFragment).ToList();
        // Every key fragment left behind lies within 0.5 units of where the player died.
        Assert.All(dropped, o => Assert.True(Vector3.Distance(o.transform.position, died) < 0.5f));
        // Rearranged, the fragment count must equal 6 minus the entries in PolishCowDrops: with 3
        // entries, exactly 3 fragments lie at the death spot.
        Assert.Equal(3, dropped.Count + GameController.PolishCowDrops.Count - 3);
    }

    [Fact]
    public void HardHasNoRespawnAndMainMenuReloadsTheScene()
    {
        using var game = new Game();
        game.Do("click btnHard", "click btnPlay", "mouse -45 0");
        // Presses e at most 8 times, stopping once the death screen shows.
        for (int i = 0; i < 8 && !game.Screen.Contains("You died"); i++) game.Do("press e");
        Assert.Contains("You are dead. There is no respawn.", game.Screen);
        // The screen text lists buttons as [name: label], with (disabled) appended for disabled
        // ones.
        Assert.Contains("[btnRespawn: Respawn (disabled)]", game.Screen);
        Assert.Contains("[btnPlay: Play]", game.Do("click btnMainMenu", "wait 0.1"));
    }

    [Fact]
    public void TheBoatTakesTheKeyRollsTheCreditsAndReturnsToTheMenu()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        // Headings add up from the start: -90 faces the boat, +225 gives 135 for the press of e,
        // and -225 returns to -90 where boarding is offered.
        Assert.Contains("You're not quite ready to leave the island yet!", game.Do("mouse -90 0"));
        game.Do("press rightShift+k+4", "press rightShift+k+5", "press rightShift+k+6", "mouse 225 0", "press e");
        Assert.Contains("Hop on board", game.Do("mouse -225 0"));
        game.Do("press e");
        var boat = GameObject.Find("Boat");
        // Boarding parents the player to the boat, empties the inventory and starts the boat's
        // sound.
        Assert.Same(boat.transform, Player.parent);
        Assert.Empty(InventorySystem.instance.inventory);
        Assert.True(boat.GetComponent<AudioSource>().isPlaying);
        var skybox = RenderSettings.skybox;
        Assert.Equal(0f, skybox.GetFloat("_Blend"));

        // Four seconds in, the skybox blend has risen from 0, its tint differs from this fixed
        // colour, the credits section has scrolled above 0, every DekoCow dances and the boat
        // carries the player along x.
        var screen = game.Do("wait 4");
        Assert.Contains("Thanks for playing!", screen);
        Assert.True(skybox.GetFloat("_Blend") > 0f);
        Assert.NotEqual(skybox.GetColor("_Tint"), new Color(0.454902f, 0.5803921f, 0.5843138f));
        var credits = GameObject.Find("Credits").GetComponent<UIDocument>().rootVisualElement.Q<VisualElement>("RightSection");
        float top = credits.style.top.value.value;
        Assert.True(top < 0f);
        Assert.All(GameObject.FindGameObjectsWithTag("DekoCow"), c => Assert.True(c.GetComponent<Animator>().GetBool("danceMode")));
        Assert.True(boat.transform.position.x > 10f);
        Assert.True(Player.position.y > 11f);

        screen = game.Do("wait 20");
        // The credits keep scrolling, as their top is lower still after 20 more seconds.
        Assert.True(credits.style.top.value.value < top);
        // At 24 s the countdown reads 26 to 29, so the menu returns about 50 to 53 s after
        // boarding; 25 s later it is in single digits and 6 s after that Play shows.
        Assert.Matches(@"Going back to the menu in 2[6-9]s\.\.\.", screen);
        Assert.Matches(@"Going back to the menu in [0-9]s\.\.\.", game.Do("wait 25"));
        Assert.Contains("[btnPlay: Play]", game.Do("wait 6"));
        // The same headings, 135 then -90, repeat the ending from a fresh start to show it works
        // after returning to the menu.
        game.Do("click btnPlay", "press rightShift+k+4", "press rightShift+k+5", "press rightShift+k+6", "mouse 135 0", "press e", "mouse -225 0", "press e");
        Assert.Contains("Thanks for playing!", game.Do("wait 4"));
    }

    [Fact]
    public void TheFirstGameHighlightsEachStepAndTheNextHasNoTutorial()
    {
        string prefs;
        using (var game = new Game())
        {
            game.Do("click btnEasy", "click btnPlay", "wait 5.5");
            // 5.5 s into the first game the nearest cow's model is the highlighted object.
            Assert.Contains("Outlined: Cow(Clone)/Model", game.Screen);
            // At most 300 steps: shoot a cow within 5 units, aiming at a point 2 up and 1.3
            // forward in its own space, or wait 0.2 s, until 5 kills.
            for (int i = 0; i < 300 && GameController.getCowsKilledCounter() < 5; i++)
            {
                var cow = GameObject.FindGameObjectsWithTag("Cow").FirstOrDefault(c => c.layer == 8 &&
                    Vector3.Distance(c.transform.position, Player.position) < 5f);
                if (cow == null) game.Do("wait 0.2");
                else Face(game, cow.transform.TransformPoint(new Vector3(0f, 2f, 1.3f))).Do("press leftButton");
            }
            game.Do("wait 1");
            Assert.Contains("Outlined: Milk/", game.Screen);
            Assert.False(Lit("ButterMakerShaderTag"));
            // Picks up milk at most 5 times; the butter maker lights only once no milk is left.
            for (int i = 0; i < 5 && Dropped("milk"); i++) Face(game, Dropped("milk").transform.position).Do("press e");
            Assert.True(Lit("ButterMakerShaderTag"));

            // Each station chains to the next: using it ends its highlight and outlines an item,
            // and taking that item lights the next station.
            Face(game, SceneBuilder.At(0f, 6f, 11.6f)).Do("press e", "wait 3.5");
            Assert.False(Lit("ButterMakerShaderTag"));
            Assert.Contains("Outlined: Butter/", game.Screen);
            Face(game, Dropped("butter").transform.position).Do("press e");
            Assert.True(Lit("CuttingBoardShaderTag"));

            Face(game, SceneBuilder.At(30f, 6f, 11.6f)).Do("hold e 3.5");
            Assert.False(Lit("CuttingBoardShaderTag"));
            Assert.Contains("Outlined: Raw Bullet/", game.Screen);
            Face(game, Dropped("raw_bullet").transform.position).Do("press e");
            Assert.True(Lit("FridgeShaderTag"));

            // Looking at the freezer is named on screen, and pressing e ends all outlines and
            // stores Tutorial as 0.
            Assert.Contains("Looking at: Freezer ", game.Face(SceneBuilder.At(60f, 6f, 11.6f)));
            Assert.DoesNotContain("Outlined", game.Do("press e"));
            Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
            prefs = System.IO.File.ReadAllText(PlayerPrefs.FilePath);
        }
        // The second game starts from the first game's saved prefs, so it sees Tutorial 0 and
        // shows no outline until StartTutorial is called.
        using (var game = new Game(prefs))
        {
            Assert.DoesNotContain("Outlined", game.Do("click btnEasy", "click btnPlay", "wait 5.5"));
            GameController.StartTutorial();
            game.Do("wait 5");
            Assert.Equal(1, GameObject.FindGameObjectsWithTag("Cow").Count(c => Lit(c.transform.GetChild(0).gameObject)));
        }
    }
}
