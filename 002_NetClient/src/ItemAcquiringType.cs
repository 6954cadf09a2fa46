/// <summary>
/// Members have no explicit values, so each number follows declaration order from 0; inserting or
/// reordering members shifts every later value.
/// </summary>
public enum ItemAcquiringType
{
    stage,//关卡 
    diaShop,//钻石商店
    pointShop,//竞技场商店
    arenaShop,//远征商店 
    manaShop,//魔力商店
    summon,//召唤 
    MysteryShop,//神秘商店
    ugcShop,//市场商店
    towerShop,//重生商店
    dueShop,//决斗商店
    quickBuy,//这个是钻石购买的快捷购买入口，目前是针对体力，这个不需要控制
    Boss,//虚空商店
    trial,//试练商店
    arena,//竞技场
    synchronize,//共闘商店 
    tower,//爬塔商店
    ugc,//ugc商店
    worldBoss,//世界Boss
    plunder,//掠夺商店
    resolve,//分解商店
    guildShop,//公会商店
    hotshop,//限时商店
    heroshop,//卡片商店
    equipshop,//装备商店
    vipshop,//VIP商店
    smelt,//英雄熔炼
    vipugcshop,//贵族商场
    weaponMaterialShop,//武器材料商店
    ugcMaterialShop,//UGC材料商店
}
