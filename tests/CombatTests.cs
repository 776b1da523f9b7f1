/*
 * Runs a whole game session per test through Game's text commands (clicks, key presses and holds,
 * mouse moves, waits) and checks the player body, camera, rifle, cows and round flow by reading
 * scene objects and the screen text that commands return. Helpers find the player holder, read
 * unrounded health, list live cows nearest first and aim at the centre of a cow part's collider
 * before firing. Each test builds its own Game in a using declaration, so it is disposed when the
 * test ends. One test reads a private spawner field by reflection, and two read GameController's
 * static kill counter.
 */
using System.Linq;
using System.Reflection;
using Inventory;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

/// <summary>The round end, looking and moving, the rifle, the cows.</summary>
public class CombatTests
{
    /// <summary>
    /// The moving body of the player: tests read its position, scale and components, and cows are
    /// ranked by their distance to it.
    /// </summary>
    private static Transform Holder => GameObject.Find("PlayerHolder").transform;
    /// <summary>
    /// Raw health, not the rounded percentage on screen, so tests can check values finer than whole
    /// percent.
    /// </summary>
    private static float Health => Game.Find<FPSCharacterController.Scrips.PlayerHealthManager>().health;

    /// <summary>
    /// Only Cow-tagged objects on layer 8 count; sorting by distance to the holder makes index 0
    /// the nearest, and each call searches the scene afresh.
    /// </summary>
    private static GameObject[] Cows() => GameObject.FindGameObjectsWithTag("Cow").Where(c => c.layer == 8)
        .OrderBy(c => (c.transform.position - Holder.position).magnitude).ToArray();

    /// <summary>
    /// Centre of the named child's collider bounds, such as Body or Head, so a shot aimed there
    /// meets that collider.
    /// </summary>
    private static Vector3 Part(GameObject cow, string part) => cow.transform.Find(part).GetComponent<Collider>().bounds.center;

    /// <summary>
    /// Advances the game half a second at a time with no time limit until some cow exists, then
    /// returns the nearest one.
    /// </summary>
    private static GameObject WaitForCow(Game game)
    {
        while (Cows().Length == 0) game.Do("wait 0.5");
        return Cows()[0];
    }

    /// <summary>
    /// Faces the point first so the press fires toward it, and returns the text Do gives back for
    /// that press, where tests look for the ammo count.
    /// </summary>
    private static string Shoot(Game game, Vector3 at)
    {
        game.Face(at);
        return game.Do("press leftButton");
    }

    [Fact]
    public void MouseLooksAndKeysMoveTheBodyIntoThePond()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        var cam = GameObject.Find("PlayerCam").transform;
        // The -200 vertical turn stops at the limit, a pitch of 270 degrees (that is -90); the
        // later +90 lands on 0 only because the first turn was clamped, and the 180 also reverses
        // the heading so walking is measured along -z.
        game.Turn(0, -200);
        Assert.Equal(270f, cam.eulerAngles.x, 1);
        game.Turn(180, 90);
        Assert.Equal(0f, cam.eulerAngles.x, 1);

        game.Do("hold w 0.3");
        var walked = -Holder.position.z;
        // 0.3 s of walking must cover 1.5 to 2.5 units while the body stays at ground height 11
        // and its footstep source plays.
        Assert.InRange(walked, 1.5f, 2.5f);
        Assert.Equal(11f, Holder.position.y, 1);
        Assert.True(Holder.GetComponent<AudioSource>().isPlaying);
        game.Do("hold leftShift+w 0.5");
        // Sprinting 0.5 s must add more than 1.3 times the walked distance: with a walk of 2 units
        // it needs over 2.6 more.
        Assert.True(-Holder.position.z - walked > walked * 1.3f);
        // After sprinting, the held weapon's local rotation must be within 1 degree of this fixed
        // pose.
        Assert.InRange(Quaternion.Angle(Game.Find<WeaponSway>().transform.localRotation, Quaternion.Euler(15.5f, 310.06f, 2.64f)), 0f, 1f);
        game.Do("wait 0.5");

        // Devices.Press keeps x held across the following wait, so the crouch is checked while the
        // key is still down: the holder's height scale halves.
        Devices.Press("x");
        game.Do("wait 0.2");
        Assert.Equal(0.5f, Holder.localScale.y);
        Assert.Equal(PlayerMovement.MovementState.Crouching, Game.Find<PlayerMovement>().state);
        Devices.Release("x");
        // Released crouch, then a jump: above 12 after 0.4 s, back to ground height 11 a second
        // later.
        game.Do("wait 0.2", "press space", "wait 0.4");
        Assert.True(Holder.position.y > 12f);
        game.Do("wait 1");
        Assert.Equal(11f, Holder.position.y, 1);

        // Walking 1.5 s forward drops the body below 9 into the pond, which turns on its volume, a
        // vignette above 0.4, a 1000 Hz low-pass on the camera and the Air display.
        game.Do("hold w 1.5", "wait 0.8");
        Assert.True(Holder.position.y < 9f);
        Assert.True(Holder.GetComponent<Volume>().enabled);
        Holder.GetComponent<Volume>().profile.TryGet(out UnityEngine.Rendering.Universal.Vignette vignette);
        Assert.True(vignette.intensity.value > 0.4f);
        Assert.Equal(1000f, cam.GetComponent<AudioLowPassFilter>().cutoffFrequency);
        Assert.Contains("Air 8", game.Screen);
        // Health first reads 90% after 7.2 more seconds under water and 80% two seconds later.
        game.Do("wait 7.2");
        Assert.Contains("Health 90%", game.Screen);
        Assert.Contains("Health 80%", game.Do("wait 2"));
    }

    [Fact]
    public void FallingOffTheIslandKills()
    {
        using var game = new Game();
        // Turning half round and sprinting four seconds carries the player off the island, and the
        // death screen must appear within that one call.
        game.Do("click btnPlay", "mouse -180 0", "hold leftShift+w 4");
        Assert.Contains("You died", game.Screen);
    }

    [Fact]
    public void RifleShootsReloadsAndAims()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        var spawner = Game.Find<MobSpawner>();
        // mobs is a private field, so it is read by reflection; the prefab at index 1 is placed at
        // a fixed point so shots can hit it without waiting for spawns.
        var mobs = (GameObject[])typeof(MobSpawner).GetField("mobs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawner);
        var polish = Object.Instantiate(mobs[1], new Vector3(-3f, 10f, 12f), Quaternion.identity);
        game.Do("wait 1");

        // One shot leaves 4 loaded and 69 in reserve; pressing r then gives 6/67, that is 4 plus 2
        // loaded and 69 minus 2 left.
        Assert.Contains("4/69", Shoot(game, Part(polish, "Body")));
        Assert.True(polish.transform.Find("HealthBar").gameObject.activeSelf);
        // The recoil pitches the recoil object up, a small negative x angle that eulerAngles shows
        // as 300 to just under 360.
        Assert.InRange(GameObject.Find("WeaponRecoil").transform.localEulerAngles.x, 300f, 359.9f);
        Assert.Contains("6/67", game.Do("wait 1", "press r", "wait 2.1"));

        // Six more shots empty the magazine; once the mob is destroyed, Unity's object test is
        // false and shots are fired without aiming.
        for (int i = 0; i < 6; i++)
        {
            if (polish) Shoot(game, Part(polish, "Body"));
            else game.Do("press leftButton");
            game.Do("wait 1");
        }
        Assert.Contains("0/67", game.Screen);
        // Emptying the magazine leaves an unparented FallingMag that falls below 11, and without
        // pressing r the count becomes 5/62, 67 minus the 5 loaded.
        var mag = GameObject.Find("FallingMag");
        Assert.Null(mag.transform.parent);
        Assert.Contains("5/62", game.Do("wait 2"));
        Assert.True(mag.transform.position.y < 11f);
        // The dead mob leaves a key fragment item in the scene.
        Assert.Contains(Object.FindObjectsOfType<ItemObject>(), o => o.referenceItem.type == Item.ItemType.KeyFragment);

        // While the right button is held the '  +' text leaves the screen and the field of view is
        // 35; releasing it brings the text back.
        Devices.Press("rightButton");
        Assert.DoesNotContain("  +", game.Do("wait 0.5"));
        Assert.Equal(35f, GameObject.Find("PlayerCam").GetComponent<Camera>().fieldOfView, 0);
        Devices.Release("rightButton");
        Assert.Contains("  +", game.Do("wait 0.5"));
    }

    [Fact]
    public void CowsChargeHurtAndDieDroppingMilk()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        var cow = WaitForCow(game);
        // Stopping every spawner keeps new cows from changing which cows are present during the
        // rest of the test.
        foreach (var spawner in Object.FindObjectsOfType<MobSpawner>()) spawner.deactivate();
        var distance = (cow.transform.position - Holder.position).magnitude;
        Shoot(game, Part(cow, "Body"));
        Assert.True(cow.transform.Find("HealthBar").gameObject.activeSelf);
        game.Do("wait 0.3");
        // A hit pushes the cow more than 1 unit further away within 0.3 s and lowers its model's
        // green channel below 0.9.
        Assert.True((cow.transform.position - Holder.position).magnitude > distance + 1f);
        Assert.True(cow.transform.GetChild(0).GetComponent<Renderer>().material.color.g < 0.9f);

        game.Do("wait 0.8");
        Shoot(game, Part(cow, "Body"));
        game.Do("wait 0.5");
        // The second shot kills: the cow tips over with its up axis below 0.3 and its sound plays,
        // then it is destroyed, the kill counter reads 1 and milk is dropped.
        Assert.True(cow.transform.up.y < 0.3f);
        Assert.True(cow.GetComponent<AudioSource>().isPlaying);
        game.Do("wait 1");
        Assert.False(cow);
        Assert.Equal(1, GameController.getCowsKilledCounter());
        Assert.Contains(Object.FindObjectsOfType<ItemObject>(), o => o.referenceItem.id == "milk");

        while (Health > 99f) game.Do("wait 0.2");
        Assert.InRange(Health, 84.9f, 85.2f);
        Assert.Contains("Health 85%", game.Do("wait 1.5"));
        Assert.Contains("Health 70%", game.Do("wait 1"));
    }

    [Fact]
    public void RoundEndsWhenItsCowsAreDeadAndTheSkipKeyStartsTheNext()
    {
        using var game = new Game();
        game.Do("click btnPlay");
        // At most 60 half-second steps, 30 s of game time, of head shots at the nearest cow until
        // the skip prompt appears.
        for (int i = 0; i < 60 && !game.Screen.Contains("skip"); i++)
        {
            if (Cows().Length > 0) Shoot(game, Part(Cows()[0], "Head"));
            game.Do("wait 0.5");
        }
        // The first round ends with four cows killed, then a 60-second countdown shows and
        // pressing n starts round 2.
        Assert.Equal(4, GameController.getCowsKilledCounter());
        Assert.Contains("Press N to skip to next round", game.Screen);
        Assert.Contains("60 seconds left until next round!", game.Do("wait 1.5"));
        Assert.Contains("Round 2", game.Do("press n"));
    }

    [Fact]
    public void UnholyFiresFullAutoUntilFAndCowsDropNothing()
    {
        using var game = new Game();
        // Creative mode is picked on the menu before Play.
        game.Do("click btnCreative", "click btnPlay", "wait 0.5");
        var cow = Cows()[0];
        game.Face(Part(cow, "Body"));
        Devices.Press("leftButton");
        game.Do("wait 0.5");
        Devices.Release("leftButton");
        // Holding the button half a second fires repeatedly; after f the count reads 1992 with
        // infinite reserve, the cow is gone and no item drops.
        Assert.Contains("1992/∞", game.Do("press f", "wait 1"));
        Assert.False(cow);
        Assert.Empty(Object.FindObjectsOfType<ItemObject>());
        // After f, half a second of holding fires a single round: 1992 becomes 1991.
        Devices.Press("leftButton");
        Assert.Contains("1991/∞", game.Do("wait 0.5"));
    }
}
