// Stand-in for the BepInEx mod loader: a log source that writes to the console.
using System;

namespace BepInEx.Logging;

public class ManualLogSource(string sourceName) {
    public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");
}
