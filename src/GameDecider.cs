/// <summary>
/// Holds the game type of the loaded scene; NextGame is set before a reload and Drain makes it
/// current.
/// </summary>
public static class GameDecider
{
    public static GameType CurrentGame { get { return gameType; } private set { gameType = value; } }
    public static GameType NextGame { private get; set; }

    static GameType gameType;

    public static void Drain()
    {
        CurrentGame = NextGame;
    }
}
