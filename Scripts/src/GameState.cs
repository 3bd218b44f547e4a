/// <summary>
/// What the top panel shows: the menu bar or the in-game bar.
/// </summary>
public enum GameState
{
    Menu,
    InGame
}
