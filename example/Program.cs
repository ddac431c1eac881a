/*
 * Initializes the mod, sets up an upgrade screen, calls WhenReroll once per console line and
 * prints the reroll counts, then deinitializes the mod when input ends.
 */
using System;
using Il2Cpp;

namespace UnlimitedRerollsMod.Example
{
    // Plays the loader and the game; the current folder is the game's folder.
    public static class Program
    {
        public static void Main()
        {
            var mod = new UnlimitedRerollsMod();
            mod.OnInitializeMelon();
            var screen = new UIGunUpgradeScreen();
            screen._Setup(null, new UnityEngine.Object { name = "Damage Up" }, null, false);
            // An empty line still rerolls; only end of input, where ReadLine returns null, stops
            // the loop.
            while (Console.ReadLine() != null)
            {
                screen.WhenReroll();
                Console.WriteLine($"Rerolls done: {screen.RerollsDone}, left: {screen.RerollsLeft}");
            }

            mod.OnDeinitializeMelon();
        }
    }
}
