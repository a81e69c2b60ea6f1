/*
 * Adds a line to the game's message popup naming the details in a citizen's file that are new
 * since that citizen's last key-merge message. When a message controller is set up for a merge,
 * the Setup postfix compares the tied keys against the set remembered for that citizen's name. It
 * turns the unseen keys into readable labels and stores the text under the controller's native
 * pointer. The Update postfix appends that stored text whenever the popup lacks it, and starting a
 * city load clears both dictionaries.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;

namespace CitizenFilePopup;

[BepInPlugin("alnotra.citizenfilepopup", "Citizen File Popup", VER)]
public class CitizenFilePopupPlugin : BasePlugin {
    internal const string VER = "1.0.0";
    internal static ManualLogSource LogSource;
    internal static ConfigEntry<int> MaxListed;

    public override void Load() {
        LogSource = Log;
        // Zero or any negative value turns truncation off, because the Setup postfix treats max <=
        // 0 as "list everything".
        MaxListed = Config.Bind("Popup", "MaxDetailsShown", 0, "How many new details to list before summarising the rest as '+N more'. 0 shows them all.");

        Harmony.CreateAndPatchAll(typeof(KeyMergeMessagePatch));
        Harmony.CreateAndPatchAll(typeof(PopupExtraLine));
        Harmony.CreateAndPatchAll(typeof(ForgetOnCityLoad));

        Log.LogInfo($"Citizen File Popup {VER} loaded");
    }
}

[HarmonyPatch(typeof(GameMessageController), nameof(GameMessageController.Setup))]
internal static class KeyMergeMessagePatch {
    // Keys each citizen's file has carried this session. Fresh Evidence is
    // built for every firing, so identity has to be the GetNameForDataKey(0)
    // string.
    internal static readonly Dictionary<string, HashSet<string>> Known = new();

    /// <summary>
    /// These keys are never listed but still go into Known, so they are skipped on later merges
    /// too.
    /// </summary>
    private static readonly HashSet<string> Hidden = new() {
        "name", "firstName", "surname", "initialedName", "initials", "firstNameInitial",
        "photo", "voice", "fingerprints"
    };

    /// <summary>
    /// A key missing from this map is shown as its raw key string.
    /// </summary>
    private static readonly Dictionary<string, string> Labels = new() {
        ["photo"] = "photo",
        ["fingerprints"] = "fingerprints",
        ["code"] = "code",
        ["voice"] = "voice",
        ["height"] = "height",
        ["heightEstimate"] = "height (estimate)",
        ["build"] = "build",
        ["age"] = "age",
        ["ageGroup"] = "age group",
        ["sex"] = "sex",
        ["hair"] = "hair",
        ["eyes"] = "eyes",
        ["bloodType"] = "blood type",
        ["shoeSize"] = "shoe size",
        ["shoeSizeEstimate"] = "shoe size (estimate)",
        ["facialHair"] = "facial hair",
        ["glasses"] = "glasses",
        ["address"] = "address",
        ["work"] = "workplace",
        ["workHours"] = "work hours",
        ["jobTitle"] = "job title",
        ["dateOfBirth"] = "date of birth",
        ["salary"] = "salary",
        ["randomInterest"] = "an interest",
        ["randomSocialClub"] = "a social club",
        ["partnerFirstName"] = "partner's name",
        ["partnerJobTitle"] = "partner's job",
        ["partnerSocialClub"] = "partner's social club",
        ["randomAffliction"] = "an affliction",
        ["handwriting"] = "handwriting",
        ["livesOnFloor"] = "floor they live on",
        ["telephoneNumber"] = "phone number",
        ["livesInBuilding"] = "building they live in",
        ["worksInBuilding"] = "building they work in",
        ["location"] = "location",
        ["blueprints"] = "blueprints",
    };

    private static void Postfix(GameMessageController __instance, Evidence keyTieEvidence, Il2CppSystem.Collections.Generic.List<Evidence.DataKey> newTiedKeys) {
        // Drop any stale line so a merge with no new detail shows none at all.
        PopupExtraLine.Lines.Remove(__instance.Pointer);

        if (keyTieEvidence == null || newTiedKeys == null || __instance.messageText == null) return;

        try {
            string name;
            // If reading the name throws, the object's hash code becomes the dictionary key
            // instead.
            try { name = keyTieEvidence.GetNameForDataKey(0); }
            catch { name = keyTieEvidence.GetHashCode().ToString(); }

            var current = new HashSet<string>();
            for (int i = 0; i < newTiedKeys.Count; i++) current.Add(newTiedKeys[i].ToString());

            // On a citizen's first merge prev stays null, so every non-hidden key counts as new.
            Known.TryGetValue(name, out var prev);
            // The stored set is replaced, not merged, so a key that drops out and later returns is
            // reported again.
            Known[name] = current;

            var fresh = new List<string>();
            foreach (var key in current) {
                if (Hidden.Contains(key)) continue;
                if (prev != null && prev.Contains(key)) continue;
                // The order of the listed details comes from enumerating the HashSet, not from the
                // order of newTiedKeys.
                fresh.Add(Labels.TryGetValue(key, out var label) ? label : key);
            }
            if (fresh.Count == 0) return;

            int max = CitizenFilePopupPlugin.MaxListed.Value;
            // With max 2 and fresh holding age, hair, eyes and salary, this yields "age, hair +2
            // more".
            string details = max <= 0 || fresh.Count <= max
                ? string.Join(", ", fresh)
                : $"{string.Join(", ", fresh.GetRange(0, max))} +{fresh.Count - max} more";

            PopupExtraLine.Lines[__instance.Pointer] = "\nNew in file: " + details;
        } catch (Exception e) {
            CitizenFilePopupPlugin.LogSource.LogInfo($"[POPUP] failed: {e.Message}");
        }
    }
}

// The popup text is rebuilt by the game on every refresh, so the extra line is
// re-applied in Update. Guarded so it never doubles up.
[HarmonyPatch(typeof(GameMessageController), nameof(GameMessageController.Update))]
internal static class PopupExtraLine {
    /// <summary>
    /// Keyed by the controller's native pointer, so each controller instance carries its own
    /// pending line.
    /// </summary>
    internal static readonly Dictionary<IntPtr, string> Lines = new();

    private static void Postfix(GameMessageController __instance) {
        if (Lines.Count == 0 || !Lines.TryGetValue(__instance.Pointer, out var line)) return;
        var text = __instance.messageText;
        if (text == null) return;
        var current = text.text ?? "";
        // The suffix check stops the line from being appended on every frame; once the game
        // rebuilds the text, the line is missing and gets added again.
        if (!current.EndsWith(line)) text.text = current + line;
    }
}

[HarmonyPatch(typeof(CityConstructor), nameof(CityConstructor.StartLoading))]
internal static class ForgetOnCityLoad {
    /// <summary>
    /// Runs before loading, so keys remembered from the previous city cannot hide details in the
    /// new one.
    /// </summary>
    private static void Prefix() {
        KeyMergeMessagePatch.Known.Clear();
        PopupExtraLine.Lines.Clear();
    }
}
