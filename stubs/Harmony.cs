// Stand-in for the mod loader's Harmony fork: its CreateAndPatchAll(Type), on top of Lib.Harmony.
using System;

namespace HarmonyLib;

public static class HarmonyForkExtensions {
    extension(Harmony) {
        public static Harmony CreateAndPatchAll(Type type) {
            var harmony = new Harmony(type.FullName);
            harmony.CreateClassProcessor(type).Patch();
            return harmony;
        }
    }
}
