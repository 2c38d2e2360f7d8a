/*
 * Rescales the round's scrap amount and map size by player count, and makes DunGen give each
 * main-path tile as many branches as it has free doorways. StartPrefix multiplies the game's
 * existing multipliers by player-based factors and clamps them. The two ComputeBranchCounts
 * prefixes replace DunGen's own branch-count computation, and GeneratePostfix prints the resulting
 * statistics to the console.
 */
using System;
using System.Linq;
using DunGen;
using HarmonyLib;
using UnityEngine;

namespace JalveTro;

[HarmonyPatch]
internal class DungeonExtender
{
    /// <summary>
    /// Shared by StartPrefix and GeneratePostfix, and each reassigns it from RoundManager.Instance
    /// before use.
    /// </summary>
    private static RoundManager roundManager;
    private const float MAX_MAP_SIZE_MULTIPLIER = 6.0f;
    private const float MIN_MAP_SIZE_MULTIPLIER = 1.25f;

    private const float MAX_SCRAP_AMOUNT_SCALING_MULTIPLIER = 5.0f;
    private const float MIN_SCRAP_AMOUNT_SCALING_MULTIPLIER = 1f;

    private const float DIFFICULTY_SCALING_FACTOR = 1.25f;
    private const float MAP_SCALING_FACTOR = 1.25f;
    
    [HarmonyPatch(typeof(RoundManager), "Start")]
    [HarmonyPrefix]
    public static void StartPrefix()
    {
        roundManager = RoundManager.Instance;

        // As a prefix, this runs before Start's own body. With 4 players and a starting multiplier
        // of 1, the factor is max(1, 1.25*4/4)=1.25, so scrapAmountMultiplier becomes 1.25.
        roundManager.scrapAmountMultiplier = Mathf.Min(MAX_SCRAP_AMOUNT_SCALING_MULTIPLIER, Mathf.Max(MIN_SCRAP_AMOUNT_SCALING_MULTIPLIER, roundManager.scrapAmountMultiplier * getScrapScalingDifficultyBasedOnPlayers()));
        // With 1 player and a starting value of 1, the factor is 0.3125, and the clamp lifts the
        // result to 1.25. With 8 players the result is 2.5.
        roundManager.mapSizeMultiplier = Mathf.Min(MAX_MAP_SIZE_MULTIPLIER, Mathf.Max(MIN_MAP_SIZE_MULTIPLIER, roundManager.mapSizeMultiplier * getMapSizeScalingBasedOnPlayers()));
    }

    // Gets the number of players, including the host
    private static int getNumberOfPlayers()
    {
        return RoundManager.Instance.playersManager.connectedPlayersAmount + 1;
    }

    // Linearly interpolates the map size multiplier based on the number of players
    private static float getMapSizeScalingBasedOnPlayers()
    {
        // Grows by 0.3125 per player and falls below 1 for fewer than 4 players; only the clamp in
        // StartPrefix bounds it.
        return MAP_SCALING_FACTOR * getNumberOfPlayers() / 4.0f;
    }    
    // Linearly interpolates the scrap multiplier based on the number of players
    private static float getScrapScalingDifficultyBasedOnPlayers()
    {
        // The inner Max floors the factor at 1, so only more than 3 players raise scrap; 5 players
        // give 1.5625.
        return Mathf.Max(MIN_SCRAP_AMOUNT_SCALING_MULTIPLIER,DIFFICULTY_SCALING_FACTOR * (getNumberOfPlayers()/4.0f));
    }


    [HarmonyPatch(typeof(DunGen.DungeonGenerator), "Generate")]
    [HarmonyPostfix]
    public static void GeneratePostfix(DunGen.DungeonGenerator __instance)
    {
        roundManager = RoundManager.Instance;
        // Reports GenerationStats for the Generate call that just finished, plus the current
        // RoundManager multipliers.
        Console.WriteLine("Total Room Count: " + __instance.GenerationStats.TotalRoomCount);
        Console.WriteLine("Pruned Room Count: " + __instance.GenerationStats.PrunedBranchTileCount);
        Console.WriteLine("Max Depth: " + __instance.GenerationStats.MaxBranchDepth);
        Console.WriteLine("Main Room Count: " + __instance.GenerationStats.MainPathRoomCount);
        Console.WriteLine("Branch Room Count: " + __instance.GenerationStats.BranchPathRoomCount);
        Console.WriteLine("Branch Room Count: " + __instance.GenerationStats.BranchPathRoomCount);
        Console.WriteLine("ScrapV Mult: " + roundManager.scrapValueMultiplier);
        Console.WriteLine("ScrapA Mult: " + roundManager.scrapAmountMultiplier);
        Console.WriteLine("MapSize Mult: " + roundManager.mapSizeMultiplier);
    }

    // Patch for DungeonFlow.BranchCount so that only 3-5 branch counts over the main path, not 1-2 branch counts.
    
    [HarmonyPatch(typeof(DunGen.Dungeon), "InnerGenerate")]
    [HarmonyPostfix]
    public static void PreGenerateDungeonPostfix(ref Dungeon __instance)
    {
        // As a postfix, this range is written to the flow only after InnerGenerate has returned.
        __instance.DungeonFlow.BranchCount = new IntRange(3, 5); 
        Console.WriteLine("Dungeonflow Branch Count 1 and 2 doors removed as possible branching parameters");
    }

    [HarmonyPatch(typeof(DunGen.BranchCountHelper), "ComputeBranchCountsLocal")]
    [HarmonyPrefix]
    public static bool ComputeBranchCountsLocalPrefix(DungeonProxy proxyDungeon, ref int[] mainPathBranches)
    {
        // Each index is read from both mainPathBranches and MainPathTiles, so MainPathTiles must
        // be at least as long.
        for (int pathIndex = 0; pathIndex < mainPathBranches.Length; ++pathIndex)
        {
            TileProxy mainPathTile = proxyDungeon.MainPathTiles[pathIndex];
            // Tiles without an archetype keep whatever count the array already held.
            if (mainPathTile.Placement.Archetype != null)
            {
                // A tile with 3 free doorways requests 3 branches.
                mainPathBranches[pathIndex] = mainPathTile.UnusedDoorways.Count();
            }
        }   
        
        Console.WriteLine("Branch Count Local Forced to Max UnusedDoorways");
        // Returning false makes Harmony skip the original method, so this loop is the whole
        // computation.
        return false;
    }

    [HarmonyPatch(typeof(DunGen.BranchCountHelper), "ComputeBranchCountsGlobal")]
    [HarmonyPrefix]
    private static bool ComputeBranchCountsGlobalPrefix(DunGen.Graph.DungeonFlow dungeonFlow, RandomStream randomStream, DungeonProxy proxyDungeon, ref int[] mainPathBranches)
    {
        // Uses the same rule as the local prefix; dungeonFlow and randomStream are not read, so no
        // randomness enters.
        for (int pathIndex = 0; pathIndex < mainPathBranches.Length; ++pathIndex)
        {
            TileProxy mainPathTile = proxyDungeon.MainPathTiles[pathIndex];
            if (mainPathTile.Placement.Archetype != null)
            {
                mainPathBranches[pathIndex] =   mainPathTile.UnusedDoorways.Count();
            }
        }
        Console.WriteLine("Branch Count Global Forced to Max UnusedDoorways");
        return false;
    }
}
