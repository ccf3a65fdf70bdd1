// Stand-in for the Unity engine: one scene of live GameObjects, run a frame at a time by
// Engine.Frame. Nothing is drawn; a transform has a position and a forward direction only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Il2CppInterop.Runtime.Injection;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    internal virtual bool alive => true;

    // A destroyed object equals null and tests false, as in Unity.
    public static implicit operator bool(Object obj) => obj is not null && obj.alive;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Takes effect at once and calls no OnDestroy, where Unity calls OnDestroy and finishes
    /// destruction after the current frame's updates.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is Component component)
            component.gameObject.components.Remove(component);
        else if (obj is GameObject gameObject)
            GameObject.scene.RemoveAll(o => o.transform.IsUnder(gameObject.transform));
    }

    // There is one scene and it is never unloaded.
    public static void DontDestroyOnLoad(Object target) { }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        scene.Add(this);
    }

    public Transform transform { get; }
    internal override bool alive => scene.Contains(this);

    public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name);

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        var primitive = new GameObject(type.ToString());
        primitive.AddComponent<Renderer>();
        primitive.AddComponent<MeshCollider>();
        return primitive;
    }

    // Builds the component through its IntPtr constructor where it has one, then calls its Awake.
    public T AddComponent<T>() where T : Component
    {
        if (typeof(T).Assembly != typeof(GameObject).Assembly && !ClassInjector.registered.Contains(typeof(T)))
            throw new NotSupportedException($"{typeof(T)} was not registered in IL2CPP");
        var handle = typeof(T).GetConstructor(new[] { typeof(IntPtr) }) != null ? new object[] { IntPtr.Zero } : null;
        var component = (T)Activator.CreateInstance(typeof(T), handle);
        component.gameObject = this;
        components.Add(component);
        component.SendMessage("Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal override bool alive => gameObject && gameObject.components.Contains(this);

    internal void SendMessage(string method) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
            ?.Invoke(this, null);
}

public class MonoBehaviour : Component
{
    public MonoBehaviour(IntPtr handle) { }
}

public class Transform : Component
{
    private Transform parent;

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    /// <summary>
    /// Not tied to forward: setting it turns nothing, unlike Unity, where the rotation sets the
    /// direction a transform faces.
    /// </summary>
    public Quaternion localRotation { get; set; }
    public Vector3 forward { get; private set; } = new Vector3(0, 0, 1);

    // A child's position is its parent's plus its own; rotation and scale don't carry over.
    public Vector3 position
    {
        get => parent is null ? localPosition : parent.position + localPosition;
        set => localPosition = parent is null ? value : value - parent.position;
    }

    /// <summary>
    /// Keeps the local position, so the world position moves, unlike Unity's SetParent, which by
    /// default keeps the world position.
    /// </summary>
    public void SetParent(Transform parent) => this.parent = parent;

    /// <summary>
    /// Only forward changes here, where Unity's LookAt sets the whole rotation.
    /// </summary>
    public void LookAt(Vector3 worldPosition) => forward = (worldPosition - position).normalized;

    // Only the turn about the vertical axis is kept.
    public void Rotate(float xAngle, float yAngle, float zAngle)
    {
        float cos = Mathf.Cos(yAngle * Mathf.Deg2Rad), sin = Mathf.Sin(yAngle * Mathf.Deg2Rad);
        forward = new Vector3(forward.x * cos + forward.z * sin, forward.y, forward.z * cos - forward.x * sin);
    }

    internal bool IsUnder(Transform ancestor) => ReferenceEquals(this, ancestor) || parent is not null && parent.IsUnder(ancestor);
}

public class Camera : Component { }
public class MeshCollider : Component { }

public class Renderer : Component
{
    public Material material { get; set; }
    public Material sharedMaterial => material;
}

public class Shader : Object
{
    /// <summary>
    /// Always gives a shader, where Unity gives null for a name it cannot find.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
}

public class Material : Object
{
    public Material(Shader shader) { }

    public Texture mainTexture { get; set; }
}

public class Texture : Object { }

public class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }

    public bool Create() => true;
}

public enum RenderTextureFormat { ARGB32 }
public enum PrimitiveType { Quad }
public enum KeyCode { F3 }

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    internal float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0 ? new(x / magnitude, y / magnitude, z / magnitude) : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

    public static float Angle(Vector3 from, Vector3 to)
    {
        float cos = (from.x * to.x + from.y * to.y + from.z * to.z) / (from.magnitude * to.magnitude);
        return MathF.Acos(Math.Clamp(cos, -1f, 1f)) / Mathf.Deg2Rad;
    }

    public override string ToString() => string.Create(CultureInfo.InvariantCulture, $"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f;

    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

// The upper bound of the int ranges is exclusive, as in Unity.
public static class Random
{
    public static float Range(float minInclusive, float maxInclusive) =>
        minInclusive + (float)System.Random.Shared.NextDouble() * (maxInclusive - minInclusive);
    public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
}

public static class Time
{
    public static float time { get; internal set; }
}

public static class Input
{
    internal static KeyCode[] keysDown = Array.Empty<KeyCode>();

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class Application
{
    public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "UnityCache");
    public static bool quitRequested { get; private set; }

    public static void Quit() => quitRequested = true;
}

// Stand-in only: what the engine does each frame.
public static class Engine
{
    public static void Frame(float step, params KeyCode[] keysDown)
    {
        Time.time += step;
        Input.keysDown = keysDown;
        foreach (var component in GameObject.scene.SelectMany(o => o.components).ToList())
            if (component) component.SendMessage("Update");
    }
}
