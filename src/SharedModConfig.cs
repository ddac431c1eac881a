/*
 * Loads a shared JSON config from UserData, first writing one with default values if none exists,
 * and reloads it whenever the file changes. Initialize must run first, because it sets the path
 * that Load reads. It also arms a watcher whose Changed and Renamed events restart a one-shot
 * timer, so a burst of events gives one read on the timer's thread. Only those reloads raise
 * OnConfigReloaded. A failed read logs an error and leaves the previous Config in place.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using MelonLoader;

namespace SharedModConfig
{
    public class RerollModConfig
    {
        public bool Enabled { get; set; } = true;
        public bool ShowDebugMessages { get; set; }
    }

    public class ConfigData
    {
        /// <summary>
        /// A file that lacks RerollMod or one of its keys keeps these defaults, so the test's
        /// Disabled JSON gives Enabled false and ShowDebugMessages false.
        /// </summary>
        public RerollModConfig RerollMod { get; set; } = new RerollModConfig();
    }

    public static class ModConfig
    {
        // A save raises several events; the file is read once they settle.
        private static readonly Timer reloadTimer = new Timer(_ => Load(true));
        private static FileSystemWatcher watcher;
        private static string path;

        public static ConfigData Config { get; private set; } = new ConfigData();

        public static event Action<ConfigData> OnConfigReloaded;

        public static void Initialize()
        {
            // This is relative to the current directory and returns the folder if it already
            // exists.
            var folder = Directory.CreateDirectory("UserData").FullName;
            path = Path.Combine(folder, "SharedModConfig.json");
            if (File.Exists(path))
            {
                Load(false);
            }
            else
            {
                Config = new ConfigData();
                // Written before the watcher exists, so creating the file triggers no reload.
                File.WriteAllText(path, JsonSerializer.Serialize(Config, new JsonSerializerOptions { WriteIndented = true }));
            }

            // Disposing the old watcher means calling Initialize again leaves only one watcher
            // firing.
            watcher?.Dispose();
            watcher = new FileSystemWatcher(folder, "SharedModConfig.json");
            // Each event pushes the timer back to 200 ms, so the file is read 200 ms after the
            // last event.
            watcher.Changed += (sender, e) => reloadTimer.Change(200, Timeout.Infinite);
            watcher.Renamed += (sender, e) => reloadTimer.Change(200, Timeout.Infinite);
            watcher.EnableRaisingEvents = true;
        }

        // No exception may leave the timer's thread: it would end the game.
        private static void Load(bool reload)
        {
            try
            {
                Config = JsonSerializer.Deserialize<ConfigData>(File.ReadAllText(path));
                if (reload)
                {
                    OnConfigReloaded?.Invoke(Config);
                }
            }
            catch (Exception e)
            {
                MelonLogger.Error($"Error loading {path}: {e.Message}");
            }
        }
    }
}
