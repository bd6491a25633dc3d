using System;
using System.Threading;

using HarmonyLib;
using UnityEngine;

namespace BuildShare
{
    public class CR_BuildShare
    {
        public static void Main(string[] args)
        {
            /* Create a thread to wait for the Player.OnSpawned method and Console.InputText method before applying patches */
            new Thread(delegate ()
            {
                // Harmony's instance id should stay stable between releases.
                Harmony harmony = new Harmony("com.valheim.cr_advanced_builder");

                bool targetsLoaded;
                do
                {
                    // The loop polls once a second until both target methods resolve, so PatchAll
                    // never runs against types not yet loaded.
                    targetsLoaded = AccessTools.Method(typeof(Player), "OnSpawned") != null && AccessTools.Method(typeof(Console), "InputText") != null;
                    Thread.Sleep(1000);
                }
                while (!targetsLoaded);

                // PatchAll applies every HarmonyPatch class in this assembly, including the spawn
                // and console patches.
                harmony.PatchAll();
            }).Start();
        }
    }

    [HarmonyPatch(typeof(Player), "OnSpawned")]
    public static class PlayerSpawned_Patch
    {
        /* Patch the Player.OnSpawned method to start the plugin */
        public static bool Prefix(Player __instance)
        {
            /* Start plugin */
            new Init().Awake();

            // Returning true lets the original OnSpawned run after the plugin starts.
            return true;
        }
    }
}
