// Does the host's part: loads the plug-in as the mod loader would, then makes the game's calls
// from standard input: "load", or "Citizen Name: key key ...".
using System;
using CitizenFilePopup;

new CitizenFilePopupPlugin().Load();
var popup = new GameMessageController();
string line;
while ((line = Console.ReadLine()) != null) {
    if (line.Trim() == "load") {
        CityConstructor.StartLoading();
        continue;
    }
    var parts = line.Split(':', 2);
    if (parts.Length < 2) continue;
    var name = parts[0].Trim();
    var keys = new Il2CppSystem.Collections.Generic.List<Evidence.DataKey>();
    foreach (var key in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries)) keys.Add(Enum.Parse<Evidence.DataKey>(key));
    popup.Setup($"{name}'s file updated", new Evidence(name), keys);
    popup.Update();
    popup.Update();
    Console.WriteLine(popup.messageText.text);
}
