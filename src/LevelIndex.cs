/// <summary>
/// Level indices: splash screen 0, main menu 1, game 2.
/// </summary>
public enum LevelIndex
{
    SPLASH_SCREEN = 0,
    MAIN_MENU = 1,
    GAME = 2
}
