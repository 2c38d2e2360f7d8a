/*
 * Checks with xUnit that loading the plug-in patches five round and dungeon methods under its
 * GUID, that a round start scales the scrap and map multipliers by player count, and that
 * generation branches every free doorway but gives no branch to a tile without an archetype.
 */
using DunGen;
using HarmonyLib;
using JalveTro;
using Xunit;

// One class, so the tests run one at a time: they share the one load, RoundManager.Instance and the console.
public class PluginTests
{
    /// <summary>
    /// Runs once, before the first test of the class, so each test sees the already patched
    /// methods.
    /// </summary>
    static PluginTests() => Host.LoadPlugin();

    [Fact]
    public void LoadingPatchesEveryTargetUnderThePluginGuid()
    {
        var targets = new[]
        {
            AccessTools.Method(typeof(RoundManager), "Start"),
            AccessTools.Method(typeof(DungeonGenerator), "Generate"),
            AccessTools.Method(typeof(Dungeon), "InnerGenerate"),
            AccessTools.Method(typeof(BranchCountHelper), "ComputeBranchCountsLocal"),
            AccessTools.Method(typeof(BranchCountHelper), "ComputeBranchCountsGlobal"),
        };
        // Owners lists the Harmony IDs that have patched the method, so each target must carry a
        // patch from this plug-in.
        foreach (var target in targets)
            Assert.Contains(PluginInfo.PLUGIN_GUID, Harmony.GetPatchInfo(target).Owners);
    }

    [Theory]
    [InlineData(7, 2.5f, 2.5f)]
    [InlineData(1, 1f, 1.25f)]
    [InlineData(19, 5f, 6f)]
    public void RoundStartScalesMultipliersByPlayers(int connectedPlayers, float scrapAmount, float mapSize)
    {
        var roundManager = Host.StartRound(connectedPlayers);
        Assert.Equal(scrapAmount, roundManager.scrapAmountMultiplier);
        Assert.Equal(mapSize, roundManager.mapSizeMultiplier);
    }

    [Theory]
    [InlineData("local")]
    [InlineData("global")]
    public void GenerationBranchesEveryFreeDoorway(string branchMode)
    {
        var console = new StringWriter();
        Console.SetOut(console);
        Host.StartRound(7);
        // Four tiles with 2, 3, no and 4 free doorways make 9 in all, so 9 branch rooms with none
        // pruned means every doorway got exactly one branch.
        var generator = Host.GenerateDungeon("2,3,-,4", branchMode);
        var stats = generator.GenerationStats;
        Assert.Equal((9, 4, 13, 0), (stats.BranchPathRoomCount, stats.MainPathRoomCount, stats.TotalRoomCount, stats.PrunedBranchTileCount));
        // The flow starts at 1..2, so this expects the range to read 3..5 once generation has run.
        Assert.Equal((3, 5), (generator.DungeonFlow.BranchCount.Min, generator.DungeonFlow.BranchCount.Max));
        Assert.Contains("Branch Room Count: 9", console.ToString());
    }

    [Fact]
    public void TileWithoutArchetypeGetsNoBranch()
    {
        Host.StartRound(7);
        // This tile's Placement keeps a null Archetype, and the default BranchMode is Local, whose
        // helper draws no count for such a tile.
        var generator = new DungeonGenerator { MainPathTiles = { new TileProxy { UnusedDoorways = { new DoorwayProxy() } } } };
        generator.Generate();
        Assert.Equal(0, generator.GenerationStats.BranchPathRoomCount);
    }
}
