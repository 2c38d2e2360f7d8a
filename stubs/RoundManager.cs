// Plain stand-in for the game's round manager and players manager, since the game can't run here.
using System.Runtime.CompilerServices;

public class RoundManager
{
    public static RoundManager Instance;
    public PlayersManager playersManager = new PlayersManager();
    public float scrapAmountMultiplier = 1f;
    public float mapSizeMultiplier = 1f;
    public float scrapValueMultiplier = 1f;

    public RoundManager() => Instance = this;

    // The game calls it when a round starts.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }
}

public class PlayersManager
{
    // Connected players, the host not counted.
    public int connectedPlayersAmount;
}
