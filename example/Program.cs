// The plug-in's start outside the game: does the loader's, the game's and the engine's part.
// Usage: dotnet run --project example -- [seconds] [look|away]
using System;
using System.Globalization;
using Sk0liosis_Enhanced;
using UnityEngine;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 150f;
bool look = args.Length < 2 || args[1] == "look";

// The loader's part.
new Plugin().Load();

// The game's part: the player, the flat-screen camera at eye height, then the root.
var head = new GameObject("head");
head.transform.position = new Vector3(0f, 1.6f, 0f);
Player.LocalPlayer = new Player { body = new GameObject("body"), head = head };
var camera = new GameObject("ScreenModeCamera");
camera.AddComponent<Camera>();
camera.transform.position = head.transform.position;
new GameObject("RecRoomGameRoot").AddComponent<RecRoomGameRoot>();

// The engine's part: 30 frames a second, F3 down in the first, the player looking at the video or away.
for (int frame = 0; frame < seconds * 30 && !Application.quitRequested; frame++)
{
    var plane = GameObject.Find("Sk0liosisVideoPlane");
    if (plane)
    {
        Vector3 eye = camera.transform.position, toPlane = plane.transform.position - eye;
        camera.transform.LookAt(look ? plane.transform.position : eye - toPlane);
    }
    Engine.Frame(1f / 30f, frame == 0 ? new[] { KeyCode.F3 } : Array.Empty<KeyCode>());
}
