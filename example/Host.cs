// The host's part: loads the plug-in as the loader does, then plays a round as the game does.
// Arguments: connected players (the host not counted), the main-path tiles (each one's unused doorways,
// comma-separated, "-" for a tile with no archetype), and the branch mode, local (the default) or global.
using System.Reflection;
using BepInEx;
using DunGen;
using DunGen.Adapters;

public static class Host
{
    // As the loader does: creates the class marked [BepInPlugin] in the plug-in's assembly and calls its Awake.
    public static void LoadPlugin()
    {
        var type = Assembly.Load("JalveTro").GetTypes().First(t => t.GetCustomAttribute<BepInPlugin>() != null);
        type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(type, true), null);
    }

    public static RoundManager StartRound(int connectedPlayers)
    {
        var roundManager = new RoundManager();
        roundManager.playersManager.connectedPlayersAmount = connectedPlayers;
        roundManager.Start();
        return roundManager;
    }

    public static DungeonGenerator GenerateDungeon(string tiles, string branchMode)
    {
        var generator = new DungeonGenerator { MainPathTiles = MainPathAdapter.FromSpec(tiles) };
        generator.DungeonFlow.BranchMode = Enum.Parse<BranchMode>(branchMode, true);
        generator.Generate();
        return generator;
    }

    public static void Main(string[] args)
    {
        LoadPlugin();
        var roundManager = StartRound(int.Parse(args[0]));
        Console.WriteLine("Scrap amount multiplier: " + roundManager.scrapAmountMultiplier);
        Console.WriteLine("Map size multiplier: " + roundManager.mapSizeMultiplier);
        var branchCount = GenerateDungeon(args[1], args.Length > 2 ? args[2] : "local").DungeonFlow.BranchCount;
        Console.WriteLine($"Flow BranchCount: {branchCount.Min}..{branchCount.Max}");
    }
}
