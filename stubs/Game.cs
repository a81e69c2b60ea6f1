// Stand-in for the game (the host, not rebuilt): plain classes with the members the plug-in calls.
using System;
using System.Runtime.CompilerServices;
using System.Threading;

public class GameMessageController {
    private static long count;

    public IntPtr Pointer { get; } = new(Interlocked.Increment(ref count));
    public TextMeshProUGUI messageText = new();

    // Shows the message of a popup for new keys tied into a citizen's file.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(string message, Evidence keyTieEvidence, Il2CppSystem.Collections.Generic.List<Evidence.DataKey> newTiedKeys) {
        messageText.text = message;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() { }
}

public class TextMeshProUGUI {
    public string text;
}

public class Evidence(string name) {
    public enum DataKey {
        name, firstName, surname, initialedName, initials, firstNameInitial, photo, voice, fingerprints,
        code, height, heightEstimate, build, age, ageGroup, sex, hair, eyes, bloodType, shoeSize,
        shoeSizeEstimate, facialHair, glasses, address, work, workHours, jobTitle, dateOfBirth, salary,
        randomInterest, randomSocialClub, partnerFirstName, partnerJobTitle, partnerSocialClub,
        randomAffliction, handwriting, livesOnFloor, telephoneNumber, livesInBuilding, worksInBuilding,
        location, blueprints
    }

    public string GetNameForDataKey(DataKey key) => name;
}

public static class CityConstructor {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StartLoading() { }
}
