/// <summary>
/// The scene a window is used in (UIWindowInfo.windowEnvironment, and the Environment column of
/// the window preload table, read by name). A stage change closes the windows of other
/// environments; Common windows are used everywhere and are never destroyed by it.
/// </summary>
public enum WindowEnvironment
{
    Common,
    Launch,
    Login,
    MainCity,
    LevelSelect,
    Dungeon,
}
