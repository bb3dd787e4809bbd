/// <summary>
/// Home comes first, so default(GameType), the state at launch, shows the title.
/// </summary>
public enum GameType
{
    Home,
    Normal,
    Challenge
}
