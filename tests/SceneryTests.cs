/*
 * Checks scenery behaviour, the UGUI settings panel and dropdown sample, and the TextMeshPro input
 * validators. The scene tests run in a live Game; the validator test needs no scene.
 */
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Scenery, the UGUI settings panel and dropdown sample, input validators.</summary>
public class SceneryTests
{
    [Fact]
    public void SailsSpinPusherPushesSoundsPlayAndTheSkyStartsAtDay()
    {
        using var game = new Game();
        Assert.Equal(new Color(0.454902f, 0.5803921f, 0.5843138f), RenderSettings.skybox.GetColor("_Tint"));
        var sails = GameObject.Find("Sails").transform;
        var start = sails.rotation;
        game.Do("click btnPlay", "wait 1");
        // The sails turn about 30 degrees per second: 25–35 after 1 s and 55–65 after 2 s.
        Assert.InRange(Quaternion.Angle(start, sails.rotation), 25f, 35f);
        game.Do("wait 1");
        Assert.InRange(Quaternion.Angle(start, sails.rotation), 55f, 65f);

        var player = GameObject.Find("PlayerHolder").transform;
        var pusher = GameObject.Find("Pusher").transform.position;
        game.Do("mouse 315 0", "hold w 0.8", "wait 2");
        Assert.True(Mathf.Abs(player.position.x - pusher.x) > 1.5f && player.position.z > pusher.z + 1f, player.position.ToString());

        var sounds = GameObject.Find("RandomSounds").GetComponent<AudioSource>();
        int waits = 0;
        while (!sounds.isPlaying && waits++ < 90) game.Do("wait 0.25");
        Assert.True(sounds.isPlaying);
    }

    [Fact]
    public void UguiVolumeMuteEscapeAndDropdownSample()
    {
        using var game = new Game();
        game.Do("click MuteToggle");
        Assert.Equal(0f, AudioListener.volume);
        // Moving the volume slider while muted turns the mute toggle off. Toggling it again mutes,
        // and unmuting restores 0.4.
        Assert.Contains("MuteToggle: off", game.Do("slide VolumeSlider 0.4"));
        Assert.Equal(0.4f, AudioListener.volume);
        game.Do("click MuteToggle");
        Assert.Equal(0f, AudioListener.volume);
        game.Do("click MuteToggle");
        Assert.Equal(0.4f, AudioListener.volume);

        Assert.Contains("DropdownText: Error: Please make a selection", game.Do("click DropdownButton"));
        Assert.Contains("DropdownText: Selected values: 0 - 2", game.Do("slide DropdownWithPlaceholder 2", "click DropdownButton"));

        game.Do("press escape");
        Assert.DoesNotContain("VolumeSlider", game.Screen);
        Assert.Contains("UguiMainMenu: Main menu", game.Screen);
        Assert.Contains("[btnPlay: Play]", game.Screen);
    }

    /// <summary>
    /// Feeds the keys one character at a time, starting from empty text, with the text and caret
    /// passed by reference between calls.
    /// </summary>
    private static (string text, int pos) Type(TMP_InputValidator validator, string keys)
    {
        string text = ""; int pos = 0;
        foreach (var ch in keys) validator.Validate(ref text, ref pos, ch);
        return (text, pos);
    }

    [Fact]
    public void ValidatorsKeepDigitsAndFormatPhoneNumbers()
    {
        Assert.Equal(("123", 3), Type(ScriptableObject.CreateInstance<TMP_DigitValidator>(), "a1b2-c3"));
        // The phone validator drops the letter, the dash and the digits past ten. It formats the
        // ten digits with brackets, a space and a dash, leaving the caret at 14.
        Assert.Equal(("(555) 123-4567", 14), Type(ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>(), "555a123-456789"));
    }
}
