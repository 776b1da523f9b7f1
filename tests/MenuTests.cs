using UI;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1, 2, 3 and 18: main menu, settings, play and rounds, pause menu.</summary>
public class MenuTests
{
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
