// Stand-in for the BepInEx mod loader: the base class of an IL2CPP plug-in.
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx.Unity.IL2CPP;

public abstract class BasePlugin {
    public ManualLogSource Log { get; }
    public ConfigFile Config { get; }

    protected BasePlugin() {
        var info = GetType().GetCustomAttribute<BepInPlugin>();
        Log = new(info.Name);
        Config = new(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
    }

    public abstract void Load();
}
