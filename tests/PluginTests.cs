/*
 * Runs the plug-in through the loader, game and engine classes, one fresh scene per test. The
 * constructor keeps only this test's player and camera in the shared scene, clears the
 * notifications and captures the console. Load writes the settings file, loads the plug-in and
 * adds the game root, and Run steps frames at 30 a second while turning a viewer toward or away
 * from the video plane. Assertions read the captured log, the notification list and the scene, and
 * a fake shutdown on PATH records its arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.XR;
using Xunit;

// The engine, the game and the plug-in's settings are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sk0liosis_Enhanced.Tests;

public class PluginTests : IDisposable
{
    private static readonly string fakeBin = Path.Combine(Path.GetTempPath(), "sk0l-fake-bin");
    /// <summary>
    /// The argument file exists only once the fake shutdown has run, which is what the hard-mode
    /// test waits for.
    /// </summary>
    private static readonly string shutdownArgs = Path.Combine(fakeBin, "shutdown.args");
    /// <summary>
    /// Relative path, the same one BasePlugin builds from the GUID, so the file Load writes is the
    /// one the plug-in's settings read.
    /// </summary>
    private readonly string settings = Path.Combine("BepInEx", "config", MyPluginInfo.PLUGIN_GUID + ".cfg");
    private readonly StringWriter log = new();
    private readonly List<string> notifications = NotificationManager.Instance.played;
    /// <summary>
    /// Made anew for each test; the constructor then drops every other object, including the
    /// previous test's player and camera.
    /// </summary>
    private readonly GameObject body = new("body"), head = new("head"), screenCamera = new("ScreenModeCamera");

    static PluginTests()
    {
        // A fake shutdown first on PATH records its arguments; the real one is never run.
        Directory.CreateDirectory(fakeBin);
        var script = Path.Combine(fakeBin, "shutdown");
        File.WriteAllText(script, $"#!/bin/sh\necho \"$@\" > '{shutdownArgs}'\n");
        // The script must be executable to be started from PATH; this call works only on Unix-like
        // systems.
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", fakeBin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    // The game's player and flat-screen camera, as example/ sets them up.
    public PluginTests()
    {
        GameObject.scene.RemoveAll(o => o != body && o != head && o != screenCamera);
        notifications.Clear();
        XRSettings.isDeviceActive = false;
        File.Delete(shutdownArgs);
        // ManualLogSource writes to the console, so a fresh writer per test makes Count and
        // LastFocus see only this test's log.
        Console.SetOut(log);
        head.transform.position = screenCamera.transform.position = new Vector3(0f, 1.6f, 0f);
        screenCamera.AddComponent<Camera>();
        Player.LocalPlayer = new Player { body = body, head = head };
    }

    public void Dispose() => File.Delete(settings);

    // The loader's part, then the game root's, as example/ does.
    private void Load(bool hardMode = false)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(settings));
        // A bool prints as True or False, which ConfigFile's Convert.ChangeType turns back into
        // the value.
        File.WriteAllText(settings, $"[HELL]\nHARD MODE = {hardMode}\n");
        new Plugin().Load();
        new GameObject("RecRoomGameRoot").AddComponent<RecRoomGameRoot>();
    }

    private int Count(string logged) => Regex.Matches(log.ToString(), Regex.Escape(logged)).Count;

    // Runs frames at 30 a second, each viewer turned toward the video plane or away from it.
    private void Run(float seconds, bool firstF3 = false, Transform towardVideo = null, Transform awayFromVideo = null)
    {
        for (int frame = 0; frame < seconds * 30f; frame++)
        {
            var plane = GameObject.Find("Sk0liosisVideoPlane");
            if (plane)
            {
                towardVideo?.LookAt(plane.transform.position);
                // Reflects the plane through the viewer: a viewer at (0, 1.6, 0) and a plane at
                // (0, 1.6, 1.5) give a target of (0, 1.6, -1.5).
                awayFromVideo?.LookAt(awayFromVideo.position + awayFromVideo.position - plane.transform.position);
            }
            Engine.Frame(1f / 30f, frame == 0 && firstF3 ? new[] { KeyCode.F3 } : Array.Empty<KeyCode>());
        }
    }

    /// <summary>
    /// Takes the most recent focus figure, so after two runs it reads the second video's; with none
    /// logged, Last throws.
    /// </summary>
    private float LastFocus() => float.Parse(
        Regex.Matches(log.ToString(), @"focus stats: ([\d.]+)%").Last().Groups[1].Value, CultureInfo.InvariantCulture);

    private void AssertVideoCleanedUp()
    {
        Assert.False(GameObject.Find("Sk0lVideoPlayer"));
        Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "Sk0liosisVideos", "random_video.mp4")));
    }

    [Fact]
    public void LoadPatchesTheRootIntoOnePersistentManager()
    {
        File.Delete(settings);
        new Plugin().Load();
        Assert.False(Plugin.hardMode.Value);

        new GameObject("RecRoomGameRoot").AddComponent<RecRoomGameRoot>();
        new GameObject("RecRoomGameRoot").AddComponent<RecRoomGameRoot>();

        Assert.True(GameObject.Find("Sk0lRoot").GetComponent<Sk0lManager>());
        // A second root must not log this again.
        Assert.Equal(1, Count("Radium is HARDWHERE??"));
    }

    [Fact]
    public void F3ShowsOneVideoFacingThePlayerAtOnePointFiveMetres()
    {
        Load();
        Run(0.1f, firstF3: true);
        // Another press 0.1 s later and one more after it; the single spawn counted below shows
        // neither starts a second video.
        Engine.Frame(0.1f, KeyCode.F3);
        // Past the debounce, while the first video plays.
        Engine.Frame(0.2f, KeyCode.F3);

        var player = GameObject.Find("Sk0lVideoPlayer");
        var video = player.GetComponent<VideoPlayer>();
        var position = player.transform.position - body.transform.position;
        Assert.Equal(1.5f, MathF.Sqrt(position.x * position.x + position.z * position.z), 3);
        var scale = GameObject.Find("Sk0liosisVideoPlane").transform.localScale;
        // Half a metre tall with the clip's aspect ratio: a 1920×1080 clip gives a width of 960 /
        // 1080 ≈ 0.889.
        Assert.Equal((0.5f * video.width / video.height, 0.5f), (scale.x, scale.y));
        Assert.True(video.isPlaying);
        Assert.Equal(1, Count("video spawned"));
        Assert.Equal(new[] { "Sk0l is watching...\nLook at him..." }, notifications);

        Run(5f);
        Run(0.1f, firstF3: true);
        Assert.Equal("Sk0l is watching...", notifications.Last());
    }

    [Fact]
    public void MinuteRollShowsNoVideoInTheFirstMinuteThenSomeWithinHalfAnHour()
    {
        Load();
        Run(59f);
        Assert.Equal(0, Count("video spawned"));

        // One-second frames up to the half-hour mark, stopping at the first spawn.
        for (int second = 59; second < 30 * 60 && Count("video spawned") == 0; second++)
            Engine.Frame(1f);
        Assert.NotEqual(0, Count("video spawned"));
    }

    [Fact]
    public void AttentionPassesWhenWatchedAndWarnsWhenNot()
    {
        Load();
        Run(5f, firstF3: true, towardVideo: screenCamera.transform);
        Assert.True(LastFocus() >= 75f);
        Assert.DoesNotContain("Watch more closely...", notifications);
        AssertVideoCleanedUp();

        Run(5f, firstF3: true, awayFromVideo: screenCamera.transform);
        Assert.True(LastFocus() < 75f);
        Assert.Equal("Watch more closely...", notifications.Last());
        AssertVideoCleanedUp();
    }

    [Fact]
    public void InVrTheHeadIsTheView()
    {
        XRSettings.isDeviceActive = true;
        Load();
        // The head looks at the video while the flat-screen camera looks away, so a pass shows
        // that focus follows the head.
        Run(5f, firstF3: true, towardVideo: head.transform, awayFromVideo: screenCamera.transform);
        Assert.True(LastFocus() >= 75f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HardModeShutsDownOnAFailedVideoOnlyWhenOn(bool hardMode)
    {
        Load(hardMode);
        Run(5f, firstF3: true, awayFromVideo: screenCamera.transform);
        Assert.Contains("Watch more closely...", notifications);

        // Polls for up to 5 seconds, as the fake runs as its own process; with hard mode off, the
        // full wait always passes.
        for (int wait = 0; wait < 50 && !File.Exists(shutdownArgs); wait++) Thread.Sleep(100);
        Assert.Equal(hardMode, File.Exists(shutdownArgs));
        if (hardMode) Assert.Equal("/s /t 0", File.ReadAllText(shutdownArgs).Trim());
    }
}
