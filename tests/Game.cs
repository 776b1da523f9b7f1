using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene the start builds through the typed commands, with saved preferences of its own.
/// </summary>
internal sealed class Game : IDisposable
{
    internal string Screen { get; private set; }

    internal Game(string prefsJson = null)
    {
        var path = Path.Combine(Path.GetTempPath(), "island-tests-" + Guid.NewGuid() + ".json");
        if (prefsJson != null) File.WriteAllText(path, prefsJson);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
        PlayerPrefs.Reload();
        Time.timeScale = 1f;
        Host.Start();
        Screen = Host.Screen();
    }

    /// <summary>Runs the commands, one a line, and keeps the last screen.</summary>
    internal string Do(params string[] commands)
    {
        foreach (var command in commands) Screen = Host.Execute(command);
        return Screen;
    }

    /// <summary>Mouse movement that turns the view by the given degrees (yaw right, pitch down).</summary>
    internal string Turn(float yaw, float pitch = 0f) =>
        Do($"mouse {yaw / Degrees(1f):F3} {-pitch / Degrees(1f):F3}");

    private static float Degrees(float mouse) => mouse * 0.1f / 60f * PlayerCam.Sensitivity;

    /// <summary>Turns the view toward a world point from the camera.</summary>
    internal string Face(Vector3 target)
    {
        var cam = GameObject.Find("PlayerCam").transform;
        var dir = target - cam.position;
        var yaw = Mathf.Rad2Deg * (float)Math.Atan2(dir.x, dir.z) - cam.eulerAngles.y;
        var pitch = -Mathf.Rad2Deg * (float)Math.Atan2(dir.y, Math.Sqrt(dir.x * dir.x + dir.z * dir.z));
        var current = cam.eulerAngles.x > 180f ? cam.eulerAngles.x - 360f : cam.eulerAngles.x;
        yaw = (yaw % 360f + 540f) % 360f - 180f;
        return Turn(yaw, pitch - current);
    }

    internal static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose() => Host.Stop();
}
