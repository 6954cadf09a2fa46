using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;
public class PowerUpBiz : CatBizBase {
    public List<CombatPowerSecondGuideData> EquipmentRecommend = new List<CombatPowerSecondGuideData>();

    public PowerUpBiz() {
        // Semicolon-separated ids; an empty setting or a trailing ';' gives an empty entry that
        // makes int.Parse throw.
        string[] equipGuids =  RefGeneral.GetStringValue("EquipmentRecommend", string.Empty).Split(';');
        for (int i = 0; i < equipGuids.Length; i++){
            CombatPowerSecondGuideData combatPowerSecondGuideData = new CombatPowerSecondGuideData(CombatPowerFristGuideType.getEquip,CombatPowerSecondGuideType.Equip,int.Parse(equipGuids[i]));
            EquipmentRecommend.Add(combatPowerSecondGuideData);
        }
    }

}
