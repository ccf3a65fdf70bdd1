// Stand-in for the mod loader's (BepInEx) settings file: reads "key = value" lines under
// "[section]" from BepInEx/config/<GUID>.cfg in the working directory.
using System;
using System.Globalization;
using System.IO;

namespace BepInEx.Configuration;

public class ConfigFile
{
    private readonly string path;

    public ConfigFile(string path) => this.path = path;

    /// <summary>
    /// Only reads the file; unlike BepInEx, a bound entry is never written back to it.
    /// </summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        var entry = new ConfigEntry<T> { Value = defaultValue };
        if (!File.Exists(path)) return entry;

        string currentSection = null;
        foreach (var line in File.ReadLines(path))
        {
            var text = line.Trim();
            if (text.StartsWith('['))
                currentSection = text.Trim('[', ']');
            else if (currentSection == section && text.Split('=', 2) is [var name, var value] && name.Trim() == key)
                entry.Value = (T)Convert.ChangeType(value.Trim(), typeof(T), CultureInfo.InvariantCulture);
        }
        return entry;
    }
}

public class ConfigEntry<T>
{
    public T Value { get; set; }
}
