/*
 * Builds the list of recommended equipment guides from the EquipmentRecommend general setting
 * once, when the biz is constructed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;
public class PowerUpBiz : CatBizBase {
    public List<CombatPowerSecondGuideData> EquipmentRecommend = new List<CombatPowerSecondGuideData>();

    public PowerUpBiz() {
        // Semicolon-separated ids; empty entries from an empty setting or a trailing ';' are
        // skipped.
        string[] equipGuids =  RefGeneral.GetStringValue("EquipmentRecommend", string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < equipGuids.Length; i++){
            // Each id becomes a get-equip guide of the Equip type; int.Parse throws on an entry
            // that is not a number, such as the x in "12;x".
            CombatPowerSecondGuideData combatPowerSecondGuideData = new CombatPowerSecondGuideData(CombatPowerFristGuideType.getEquip,CombatPowerSecondGuideType.Equip,int.Parse(equipGuids[i]));
            EquipmentRecommend.Add(combatPowerSecondGuideData);
        }
    }

}
