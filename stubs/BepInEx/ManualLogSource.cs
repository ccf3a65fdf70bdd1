// Stand-in for the mod loader's (BepInEx) log: each line goes to the console with its level and
// source.
using System;

namespace BepInEx.Logging;

public class ManualLogSource
{
    private readonly string sourceName;

    public ManualLogSource(string sourceName) => this.sourceName = sourceName;

    public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");
    public void LogError(object data) => Console.WriteLine($"[Error  :{sourceName}] {data}");
}
