// Stand-in for the BepInEx mod loader: a plug-in's config file of "[Section]" and "Key = Value" lines.
using System;
using System.Globalization;
using System.IO;

namespace BepInEx.Configuration;

public class ConfigFile(string path) {
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) {
        string current = null;
        foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : []) {
            var text = line.Trim();
            if (text.StartsWith('[') && text.EndsWith(']')) current = text[1..^1];
            var parts = text.Split('=', 2);
            if (current == section && parts.Length == 2 && parts[0].Trim() == key) {
                return new() { Value = (T)Convert.ChangeType(parts[1].Trim(), typeof(T), CultureInfo.InvariantCulture) };
            }
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.AppendAllText(path, $"[{section}]\n# {description}\n{key} = {Convert.ToString(defaultValue, CultureInfo.InvariantCulture)}\n\n");
        return new() { Value = defaultValue };
    }
}

public class ConfigEntry<T> {
    /// <summary>
    /// Setting Value here only changes this object and never writes the file, unlike BepInEx, which
    /// by default saves the config file when an entry is set.
    /// </summary>
    public T Value { get; set; }
}
