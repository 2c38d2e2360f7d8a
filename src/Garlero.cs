/*
 * Plugin entry point: Awake stores the logger statically in Log and creates a Harmony instance
 * named by the GUID. It then applies every Harmony patch class in this assembly, including
 * DungeonExtender.
 */
using BepInEx;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using BepInEx.Logging;
using DunGen;
using DunGen.Adapters;
using DunGen.Graph;

using HarmonyLib;
using UnityEngine;

namespace JalveTro
{
    [BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    internal class Garlero : BaseUnityPlugin
    {
        internal static ManualLogSource Log;

        private void Awake()
        {
            Logger.LogInfo($"Plugin CalleTo {PluginInfo.PLUGIN_VERSION} is loaded!");
            
            Log = Logger;
            
            Harmony harmony = new Harmony(PluginInfo.PLUGIN_GUID);
            // PatchAll runs once here, so the patches are active only after Awake.
            harmony.PatchAll(Assembly.GetExecutingAssembly());
           
            Logger.Log(LogLevel.Info, "JalveTro Company loaded!");
        }
    }
}
