/*
 * Checks the main menu, settings, round start and pause menu through Game's typed commands, one
 * class per area. Tests that check persistence run two Games in turn. They read the first Game's
 * preferences file from PlayerPrefs.FilePath and pass its text to the second Game, which writes it
 * to a fresh temporary path before the scene starts.
 */
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

/// <summary>The main menu, settings, play and rounds, pause menu.</summary>
public class MenuTests
{
    /// <summary>
    /// Medium is selected by default with its description. Clicking Hard swaps the selection and
    /// the text, and a game seeded with the saved preferences opens on Hard.
    /// </summary>
    [Fact]
    public void MainMenuKeepsTheChosenDifficultyAndQuits()
    {
        string prefs;
        using (var game = new Game())
        {
            Assert.Contains("Less ammo, stronger cows.", game.Screen);
            Assert.Contains("[btnMedium: Medium .difficulty-selected]", game.Screen);
            Assert.Contains("No respawning.", game.Do("click btnHard"));
            Assert.Contains("[btnHard: Hard .difficulty-selected]", game.Screen);
            prefs = System.IO.File.ReadAllText(PlayerPrefs.FilePath);
        }
        using (var game = new Game(prefs))
        {
            Assert.Contains("No respawning.", game.Screen);
            game.Do("click btnQuit");
            Assert.True(Engine.QuitRequested);
        }
    }
}

public class SettingsTests
{
    /// <summary>
    /// Volume 50 maps to an AudioListener volume of 0.5. Sensitivity 300 sets
    /// PlayerCam.Sensitivity, which Turn also uses to convert degrees. After Jump is rebound to J,
    /// Space leaves the player at ground height and J lifts them over 0.3.
    /// </summary>
    [Fact]
    public void SettingsSetVolumeSensitivityAndRebindJumpForTheNextRun()
    {
        string prefs;
        using (var game = new Game())
        {
            game.Do("click btnSettings");
            Assert.Contains("Jump [btnBind: Space]", game.Screen);
            Assert.DoesNotContain("Move", game.Screen);
            game.Do("slide sldVolume 50", "slide sldSensitivity 300");
            Assert.Equal(0.5f, AudioListener.volume, 3);
            Assert.Contains("Sensitivity (300)", game.Screen);
            Assert.Equal(300f, PlayerCam.Sensitivity);
            Assert.Contains("Jump Press a key...", game.Do("click Jump/btnBind"));
            Assert.Contains("Jump [btnBind: J]", game.Do("press j"));
            Assert.Contains("[btnPlay: Play]", game.Do("press escape"));
            game.Do("click btnPlay", "wait 1");
            var player = GameObject.Find("PlayerHolder").transform;
            var ground = player.position.y;
            game.Do("press space", "wait 0.2");
            Assert.Equal(ground, player.position.y, 1);
            game.Do("press j", "wait 0.2");
            Assert.True(player.position.y > ground + 0.3f);
            game.Do("quit");
        }
        // The file is read after the first game has stopped, and still sits at that game's path.
        prefs = System.IO.File.ReadAllText(PlayerPrefs.FilePath);
        using (var game = new Game(prefs))
        {
            Assert.Contains("Jump [btnBind: J]", game.Do("click btnSettings"));
            Assert.Contains("Volume: 50", game.Screen);
        }
    }
}

public class RoundTests
{
    [Fact]
    public void PlayStartsRoundOneWithTheDifficultysSpawnersAndMedkits()
    {
        // OnGameStarted is static, so the counter is removed right after the click. This proves
        // exactly one start per Play. The default difficulty activates 2 spawners and 3 medkits,
        // and cows appear within 5 s.
        using var game = new Game();
        var starts = 0;
        System.Action<GameController.DifficultyLevel> count = _ => starts++;
        GameController.OnGameStarted += count;
        Assert.Contains("Round 1", game.Do("click btnPlay"));
        GameController.OnGameStarted -= count;
        Assert.Equal(1, starts);
        Assert.Contains("5/69", game.Screen);
        var spawners = Object.FindObjectsOfType<MobSpawner>();
        Assert.Equal(2, System.Array.FindAll(spawners, s => s.isActive()).Length);
        Assert.Equal(3, System.Array.FindAll(Object.FindObjectsOfType<Prefabs.Machinery.MedKit>(), m => m.isActiveAndEnabled).Length);
        game.Do("wait 5");
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Cow"));
    }
}

public class PauseTests
{
    [Fact]
    public void EscapePausesAndResumesF1TogglesHudMainMenuReloads()
    {
        // Pausing sets timeScale to 0 and pauses audio, so Time.time stays fixed across a 1 s
        // wait. F1 hides and then restores the HUD, and Main Menu brings back the Play button
        // without the round label.
        using var game = new Game();
        game.Do("click btnPlay", "wait 0.5");
        Assert.Contains("[btnResume: Resume]", game.Do("press escape"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        var paused = Time.time;
        game.Do("wait 1");
        Assert.Equal(paused, Time.time);
        Assert.Contains("Round 1", game.Do("press escape"));
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Round 1", game.Do("press f1"));
        Assert.Contains("Round 1", game.Do("press f1"));
        game.Do("press escape");
        Assert.Contains("Round 1", game.Do("click btnResume"));
        game.Do("press escape", "click btnMainMenu", "wait 0.1");
        Assert.Contains("[btnPlay: Play]", game.Screen);
        Assert.DoesNotContain("Round 1", game.Screen);
    }
}
