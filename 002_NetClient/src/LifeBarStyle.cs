/// <summary>
/// Values are explicit and start at 0, so default(LifeBarStyle) is OwnHero.
/// </summary>
public enum LifeBarStyle
{
    OwnHero = 0,    // 主机英雄
    AllyHero = 1,   // 队友英雄
    EnemyHero = 2,  // PVP英雄
    Mob = 3,         //普通怪物
    UGCAttack = 4,  //UGC攻击怪物
    UGCDefence = 5, //UGC被保护怪物
    TaskTarget = 6, //任务目标
    MobWithSuperArmor = 7, //霸体怪物
    AttackMob = 8,              // 可攻击怪物
    Goblin = 9,  //哥布林怪物
    TeamHero = AllyHero,    // the same style under the name Actor uses
    UGCDefend = UGCDefence, // the same style under the name Actor uses
}
