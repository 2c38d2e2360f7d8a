// Stand-in for the DunGen dungeon generator, which no registry serves. It generates for real on a small
// scale: the caller hands in the main-path tiles, the branch counts come from BranchCountHelper, and each
// branch is one room on a free doorway of its tile.
using System.Runtime.CompilerServices;
using DunGen.Graph;

namespace DunGen.Graph
{
    public class DungeonFlow
    {
        public IntRange BranchCount = new IntRange(1, 2);
        public BranchMode BranchMode;
    }
}

namespace DunGen.Adapters
{
    public static class MainPathAdapter
    {
        // Each tile's unused doorways, comma-separated; "-" for a tile with no archetype.
        public static List<TileProxy> FromSpec(string tiles) => tiles.Split(',').Select(tile => new TileProxy
        {
            Placement = { Archetype = tile == "-" ? null : new DungeonArchetype() },
            UnusedDoorways = Enumerable.Range(0, tile == "-" ? 0 : int.Parse(tile)).Select(_ => new DoorwayProxy()).ToList(),
        }).ToList();
    }
}

namespace DunGen
{
    public enum BranchMode { Local, Global }

    public class IntRange
    {
        public int Min, Max;
        public IntRange(int min, int max) => (Min, Max) = (min, max);
        public int GetRandom(RandomStream random) => random.Next(Min, Max + 1);
    }

    public class RandomStream : Random
    {
    }

    public class DungeonArchetype
    {
    }

    public class DoorwayProxy
    {
    }

    public class TilePlacement
    {
        public DungeonArchetype Archetype;
    }

    public class TileProxy
    {
        public TilePlacement Placement = new TilePlacement();
        public List<DoorwayProxy> UnusedDoorways = new List<DoorwayProxy>();
    }

    public class DungeonProxy
    {
        public List<TileProxy> MainPathTiles = new List<TileProxy>();
    }

    public class GenerationStats
    {
        public int TotalRoomCount, PrunedBranchTileCount, MaxBranchDepth, MainPathRoomCount, BranchPathRoomCount;
    }

    public class Dungeon
    {
        public DungeonFlow DungeonFlow;
        public DungeonProxy Proxy = new DungeonProxy();

        // Lays out the main path.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InnerGenerate(List<TileProxy> mainPath) => Proxy.MainPathTiles.AddRange(mainPath);
    }

    public class DungeonGenerator
    {
        public DungeonFlow DungeonFlow = new DungeonFlow();
        public List<TileProxy> MainPathTiles = new List<TileProxy>();
        public RandomStream RandomStream = new RandomStream();
        public GenerationStats GenerationStats { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Generate()
        {
            var dungeon = new Dungeon { DungeonFlow = DungeonFlow };
            dungeon.InnerGenerate(MainPathTiles);
            var tiles = dungeon.Proxy.MainPathTiles;
            var branches = new int[tiles.Count];
            if (DungeonFlow.BranchMode == BranchMode.Global)
                BranchCountHelper.ComputeBranchCountsGlobal(DungeonFlow, RandomStream, dungeon.Proxy, ref branches);
            else
                BranchCountHelper.ComputeBranchCountsLocal(DungeonFlow, RandomStream, dungeon.Proxy, ref branches);

            var stats = new GenerationStats { MainPathRoomCount = tiles.Count };
            for (int i = 0; i < tiles.Count; i++)
            {
                int placed = Math.Min(branches[i], tiles[i].UnusedDoorways.Count);
                tiles[i].UnusedDoorways.RemoveRange(0, placed);
                stats.BranchPathRoomCount += placed;
                stats.PrunedBranchTileCount += branches[i] - placed;
            }
            // Each branch here is a single room, so depth is only 1 or 0; DunGen builds branches
            // of several tiles, up to an archetype's branch depth.
            stats.MaxBranchDepth = stats.BranchPathRoomCount > 0 ? 1 : 0;
            stats.TotalRoomCount = stats.MainPathRoomCount + stats.BranchPathRoomCount;
            GenerationStats = stats;
        }
    }

    public static class BranchCountHelper
    {
        // Draws a count per main-path tile that has an archetype.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputeBranchCountsLocal(DungeonFlow dungeonFlow, RandomStream randomStream, DungeonProxy proxyDungeon, ref int[] mainPathBranches)
        {
            for (int i = 0; i < mainPathBranches.Length; i++)
                if (proxyDungeon.MainPathTiles[i].Placement.Archetype != null)
                    mainPathBranches[i] = dungeonFlow.BranchCount.GetRandom(randomStream);
        }

        // Draws one total and spreads it over the main-path tiles that have an archetype.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputeBranchCountsGlobal(DungeonFlow dungeonFlow, RandomStream randomStream, DungeonProxy proxyDungeon, ref int[] mainPathBranches)
        {
            var tiles = Enumerable.Range(0, mainPathBranches.Length).Where(i => proxyDungeon.MainPathTiles[i].Placement.Archetype != null).ToList();
            for (int total = dungeonFlow.BranchCount.GetRandom(randomStream); total > 0 && tiles.Count > 0; total--)
                mainPathBranches[tiles[randomStream.Next(tiles.Count)]]++;
        }
    }
}
