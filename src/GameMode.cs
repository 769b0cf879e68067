/// <summary>
/// Endless races one track after another; Levels shows the level box on the title screen.
/// </summary>
public enum GameMode
{
    Endless,
    Levels
}
