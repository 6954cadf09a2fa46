/// <summary>
/// What a stage unit event does; read by name from the stage data.
/// </summary>
public enum UnitEventType
{
    SummonMonster,
    DeathSummon,
    BossShow,
    SceneBuff,
    GuideTeammate,
    ChangeTimeShift,
}
