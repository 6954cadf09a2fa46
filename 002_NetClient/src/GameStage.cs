/// <summary>
/// 游戏场景
/// The kinds of stage StageMgr loads; the scene name defaults to the member's name
/// (Login, MainCity). Launch is only the state before the first load.
/// </summary>
public enum GameStage
{
    Launch = 0,
    Login = 1,
    MainCity = 2,
    LevelSelect = 3,
    Dungeon = 4,
    Test = 5,
}
