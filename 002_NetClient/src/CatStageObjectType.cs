/// <summary>
/// The kinds of object the stage designer places.
/// </summary>
public enum CatStageObjectType
{
    Unit,
    Trigger,
    Door,
    Trap,
    SceneBuff,
    NavigationPath,
    Tornado,
    PowderKeg,
}
