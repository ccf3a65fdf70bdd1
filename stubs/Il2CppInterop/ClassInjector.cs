// Stand-in for Il2CppInterop's class injector: records the managed types registered in IL2CPP,
// which GameObject.AddComponent asks for.
using System;
using System.Collections.Generic;

namespace Il2CppInterop.Runtime.Injection;

public static class ClassInjector
{
    internal static readonly HashSet<Type> registered = new();

    public static void RegisterTypeInIl2Cpp<T>() => registered.Add(typeof(T));
}
