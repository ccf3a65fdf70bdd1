// Stand-ins for the game's own classes that the plug-in uses. The game's classes live in the
// global namespace.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecRoomGameRoot : MonoBehaviour
{
    public RecRoomGameRoot(IntPtr handle) : base(handle) { }

    // The plug-in patches this with a Harmony postfix.
    private void Awake() { }
}

// Set by whoever plays the game's part.
public class Player
{
    public static Player LocalPlayer;
    public GameObject body;
    public GameObject head;
}

// Prints each notification and keeps it for the tests.
public class NotificationManager
{
    public enum Channel { Game }

    public static NotificationManager Instance { get; } = new();
    public readonly List<string> played = new();

    public void Play(Channel channel, string text, float seconds, object icon, object onDone)
    {
        Console.WriteLine($"[Notification] {text}");
        played.Add(text);
    }
}
