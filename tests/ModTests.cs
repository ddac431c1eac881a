/*
 * Runs the mod against the stub screen. Each test gets a fresh temporary working directory and
 * sends console output into log, so MelonLogger text can be checked. Each test also initializes
 * the mod and deinitializes it on disposal. Save writes JSON and then waits, so the debounced
 * reload finishes before the test asserts.
 */
using System;
using System.IO;
using System.Threading;
using Il2Cpp;
using Xunit;

namespace UnlimitedRerollsMod.Tests
{
    // The config, the console and the folder are shared, so the tests stay in one class.
    public class ModTests : IDisposable
    {
        private const string Disabled = "{\"RerollMod\":{\"Enabled\":false}}";
        private readonly StringWriter log = new StringWriter();
        private readonly UnlimitedRerollsMod mod = new UnlimitedRerollsMod();
        private readonly UIGunUpgradeScreen screen = new UIGunUpgradeScreen();

        public ModTests()
        {
            // Gives each test an empty UserData, so Initialize writes a fresh default file.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            Console.SetOut(log);
            mod.OnInitializeMelon();
        }

        public void Dispose() => mod.OnDeinitializeMelon();

        private static void Save(string json, string file = "SharedModConfig.json")
        {
            File.WriteAllText("UserData/" + file, json);
            File.Move("UserData/" + file, "UserData/SharedModConfig.json", true);
            // One second covers the 200 ms debounce and the read.
            Thread.Sleep(1000);
        }

        [Fact]
        public void RerollsPastTheLimitInsteadOfTheGame()
        {
            screen.WhenReroll();
            screen.WhenReroll();
            // Without the mod, the stub gives 1 done and 0 left, because its second call finds
            // RerollsLeft at 0.
            Assert.Equal(2, screen.RerollsDone);
            Assert.Equal(1, screen.RerollsLeft);
        }

        [Fact]
        public void SavingDisabledKeepsTheGamesLimit()
        {
            // Writing New.json and moving it over the config goes through the watcher's Renamed
            // handler.
            Save(Disabled, "New.json");
            Assert.Contains("reloaded - Mod disabled", log.ToString());
            screen.WhenReroll();
            screen.WhenReroll();
            // This matches the stub alone: one reroll and then the limit.
            Assert.Equal(1, screen.RerollsDone);
        }

        [Fact]
        public void MalformedSaveKeepsTheConfig()
        {
            Save("{");
            Assert.Contains("[Error]", log.ToString());
            screen.WhenReroll();
            screen.WhenReroll();
            // The error leaves the enabled config in place, so rerolls still pass the limit.
            Assert.Equal(2, screen.RerollsDone);
        }

        [Fact]
        public void SaveAfterDeinitializeIsNotLogged()
        {
            mod.OnDeinitializeMelon();
            Save(Disabled);
            Assert.DoesNotContain("reloaded", log.ToString());
        }
    }
}
