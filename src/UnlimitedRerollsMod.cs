using System;
using HarmonyLib;
using Il2Cpp;
using MelonLoader;
using UnityEngine;
using SharedModConfig;

namespace UnlimitedRerollsMod
{
    public class UnlimitedRerollsMod : MelonMod
    {
        public override void OnInitializeMelon()
        {
            MelonLogger.Msg("Unlimited Rerolls Mod loaded successfully!");

            // Initialize shared mod configuration
            ModConfig.Initialize();
            
            // Subscribe to config changes
            ModConfig.OnConfigReloaded += OnConfigReloaded;

            // This ID labels this mod's patches and should stay unique among loaded mods.
            var harmony = new HarmonyLib.Harmony("com.modmaker.nimrods.unlimitedrerolls");
            harmony.PatchAll();
        }

        /// <summary>
        /// The patches stay applied; only the static handler is detached.
        /// </summary>
        public override void OnDeinitializeMelon()
        {
            // Unsubscribe from config changes
            ModConfig.OnConfigReloaded -= OnConfigReloaded;
        }

        /// <summary>
        /// Only logs; nothing needs reapplying because the prefix rereads the config. Exceptions
        /// are caught so a malformed config never escapes into the reload event.
        /// </summary>
        private static void OnConfigReloaded(ConfigData newConfig)
        {
            try
            {
                if (newConfig.RerollMod.Enabled)
                {
                    MelonLogger.Msg($"Unlimited Rerolls Mod config reloaded - Enabled: {newConfig.RerollMod.Enabled}, ShowDebugMessages: {newConfig.RerollMod.ShowDebugMessages}");
                }
                else
                {
                    MelonLogger.Msg("Unlimited Rerolls Mod config reloaded - Mod disabled");
                }
            }
            catch (Exception e)
            {
                MelonLogger.Error($"Error handling reroll mod config reload: {e}");
            }
        }
    }

    // Direct patch for the WhenReroll method to remove reroll limitations
    [HarmonyPatch(typeof(UIGunUpgradeScreen), "WhenReroll")]
    public static class RerollButtonPatches
    {
        /// <summary>
        /// Harmony prefix: returning true runs the game's own WhenReroll afterwards, false skips
        /// it. The config is read on every call, so a reload takes effect without repatching.
        /// </summary>
        [HarmonyPrefix]
        public static bool ReplaceWhenReroll(UIGunUpgradeScreen __instance)
        {
            try
            {
                // Check if mod is enabled in shared config
                if (!ModConfig.Config.RerollMod.Enabled)
                {
                    return true; // Use original method if mod is disabled
                }

                if (__instance == null)
                {
                    MelonLogger.Warning("UIGunUpgradeScreen instance is null");
                    return true; // Use original method if something is wrong
                }

                // Debug logging (conditional based on config)
                if (ModConfig.Config.RerollMod.ShowDebugMessages)
                {
                    MelonLogger.Msg("[RerollMod] Processing reroll request");
                    MelonLogger.Msg($"[RerollMod] Current upgrade option: {__instance._upgradeOption?.name ?? "Unknown"}");
                }

                // Call _Setup directly as a reroll
                try
                {
                    // This replaces the original WhenReroll entirely, so its reroll rules are not
                    // applied while the mod is enabled.
                    __instance._Setup(__instance._playerModel, __instance._upgradeOption, __instance._confirmCallback, true);
                }
                catch (Exception e)
                {
                    MelonLogger.Error($"Failed to setup reroll: {e.Message}");
                    // Anything _Setup changed before throwing stays changed when the original then
                    // runs.
                    return true; // Fall back to original method
                }
                
                return false; // Don't execute original method
            }
            catch (Exception e)
            {
                MelonLogger.Error($"Error in unlimited rerolls: {e}");
                return true; // If there's an error, use the original method
            }
        }
    }
}
