/// <summary>
/// 装备大师类型
/// The value n keys the RefequipForgeMaster tiers n * 100 + tier and marks tab n - 1
/// of EquipMasterWin, so the types count from 1. The short names are the ones DataHero uses for
/// the same masters: Upgrade to Starup over weapon, head, body and necklace, Magicup and Pyxup over
/// the two relics.
/// </summary>
public enum EquipMasterType
{
    EquipUpgrade = 1,   //强化大师
    EquipRefine = 2,    //精炼大师
    EquipStarUp = 3,    //升星大师
    RelicUpgrade = 4,   //圣物强化大师
    RelicTranscend = 5, //圣物突破大师

    Upgrade = EquipUpgrade,
    Reline = EquipRefine,
    Starup = EquipStarUp,
    Magicup = RelicUpgrade,
    Pyxup = RelicTranscend,
}
