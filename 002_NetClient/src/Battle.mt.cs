/*
 * Plain record of one actor's battle statistics: ids, damage and healing dealt and taken, kills,
 * rage and energy gained, attack, defence and crit counts, fighter side.
 */
using System;
using NetClient;

public class PlayerBattleData
{
    public Int64 InstId;
    public Int32 ActorId;
    public Int32 Damage;
    public Int32 UndertakeDamage;
    public Int32 Cure;
    public Int32 UndertakeCure;
    public Int32 KillMonsterCount;
    public Int32 AccumRageValue;
    public Int32 AccumTeamEngeryValue;
    public Int32 AttackTime;
    public Int32 AttackedTime;
    public Int32 DefendValue;
    public Int32 DefendedValue;
    public Int32 CritTime;
    public EFighterType FighterType;
}
