/*
 * Checks a plug-in that adds a "New in file:" line to the game's popup, listing which visible data
 * keys of an evidence item are new since its previous firing. The static constructor loads the
 * plug-in once, and every test then drives the popup through Fire, which calls Setup and then
 * Update as the game does. Known keys live in static state keyed by evidence name, so each test
 * fires under its own name to stay apart from the others.
 */
using System;
using System.IO;
using CitizenFilePopup;
using Xunit;
using static Evidence.DataKey;

// The plug-in's state is static and its patches global: load it once, run tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CitizenFilePopup.Tests;

public class PluginTests {
    private static readonly string LoadLog;

    /// <summary>
    /// The console is swapped out only around Load, so the load message lands in LoadLog and later
    /// output goes to the real console.
    /// </summary>
    static PluginTests() {
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        new CitizenFilePopupPlugin().Load();
        Console.SetOut(stdout);
        LoadLog = log.ToString();
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so the popup is fresh, but the plug-in's known
    /// keys carry over between tests.
    /// </summary>
    private readonly GameMessageController popup = new();

    // As the game does: Setup for the merged keys, then Update; returns what the popup shows.
    private string Fire(string name, params Evidence.DataKey[] keys) {
        var list = new Il2CppSystem.Collections.Generic.List<Evidence.DataKey>();
        foreach (var key in keys) list.Add(key);
        popup.Setup("updated", new Evidence(name), list);
        popup.Update();
        return popup.messageText.text;
    }

    [Fact]
    public void LoadLogsAndAppliesPatches() {
        Assert.Contains("Citizen File Popup 1.0.0 loaded", LoadLog);
        Assert.Equal("updated\nNew in file: height", Fire("Load", height));
    }

    [Fact]
    public void SetupListsLabelsOfFreshVisibleKeys() {
        // Here name is left out as a hidden key.
        Assert.Equal("updated\nNew in file: height (estimate), hair", Fire("Labels", name, heightEstimate, hair));
    }

    [Fact]
    public void UpdateAppendsTheLineOnce() {
        Fire("Once", eyes);
        popup.Update();
        popup.Update();
        Assert.Equal("updated\nNew in file: eyes", popup.messageText.text);
    }

    [Fact]
    public void MaxDetailsShownSummarisesTheRest() {
        try {
            // Five keys with a limit of 2 gives two labels and "+3 more"; a limit of 0 lists every
            // key.
            CitizenFilePopupPlugin.MaxListed.Value = 2;
            Assert.Equal("updated\nNew in file: age, sex +3 more", Fire("Max", age, sex, hair, eyes, build));
            CitizenFilePopupPlugin.MaxListed.Value = 0;
            Assert.Equal("updated\nNew in file: age, sex, hair", Fire("All", age, sex, hair));
        } finally {
            CitizenFilePopupPlugin.MaxListed.Value = 0;
        }
    }

    [Fact]
    public void StartLoadingForgetsKnownKeys() {
        Fire("Reload", height);
        // The same name and key count as new again after this.
        CityConstructor.StartLoading();
        Assert.Equal("updated\nNew in file: height", Fire("Reload", height));
    }

    [Fact]
    public void HiddenKeysNeverCount() {
        Assert.Equal("updated", Fire("Hidden", name, photo, fingerprints));
    }

    [Fact]
    public void PreviousFiringDecidesWhatIsNew() {
        Fire("Prev", height, hair);
        // Only the previous firing counts, so hair, dropped here, is new again at the last step.
        Assert.Equal("updated\nNew in file: eyes", Fire("Prev", height, eyes));
        Assert.Equal("updated", Fire("Prev", height));
        Assert.Equal("updated\nNew in file: hair", Fire("Prev", height, hair));
    }

    [Fact]
    public void UnlabelledKeyShowsRawText() {
        Assert.Equal("updated\nNew in file: 99", Fire("Raw", (Evidence.DataKey)99));
    }

    [Fact]
    public void CitizensAreTrackedApart() {
        Fire("First", height);
        Assert.Equal("updated\nNew in file: height", Fire("Second", height));
    }
}
