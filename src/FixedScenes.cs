/// <summary>
/// Scenes the game loads for a purpose rather than by their place in the build.
/// </summary>
public enum FixedScenes
{
    /// <summary>
    /// A failed load returns to the main menu, whose OnEnable shows LoadGameErrorMessage.
    /// </summary>
    LoadGameErrorScreen = (int)LevelIndex.MAIN_MENU
}
