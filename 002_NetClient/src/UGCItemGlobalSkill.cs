/*
 * Wraps one owned UGC global skill whose level picks its RefUGCGlobalSkill row, and follows the
 * same upgrade flow as the card class. CanUpgrade checks the skill level cap, the cost item count
 * and the fragments. Upgrade then asks the server, and only the UgcQueryUpgradeMapSkillOk reply
 * deducts fragments, adds one level and posts the same UgcCardUpgrade UI message the card uses.
 * The score uses skillRare in place of card rarity.
 */
using UnityEngine;

public class UGCItemGlobalSkill : UGCItem, IUGCUpgradableItem {

    public UGCItemGlobalSkill(int itemId, int level, int itemNum) : base(itemId, level, itemNum) {
    }

    public override int GetRefDataId() {
        return CatMathUtil.UGCGlobalSkillRefDataId(mItemId, mLevel.Value);
    }

    public RefUGCGlobalSkill GetRefData() {
        int tRefDataId = GetRefDataId();
        return RefUGCGlobalSkill.GetRefData(tRefDataId);
    }

    public RefUGCGlobalSkill GetNextData() {
        int tRefDataId = GetRefDataId() + 1;
        return RefUGCGlobalSkill.GetRefData(tRefDataId);
    }

    //是否可以继续升级
    //(目标等级 未超过 上限等级) 
    //并且 (金币资源足够 并且 碎片消耗足够) 
    public bool CanUpgrade() {
        if(!CanAddItemLevel(1)) {
            return false;
        }

        // The row for the current level holds the costs of reaching the next level.
        RefUGCGlobalSkill tRefData = GetRefData();

        //1. 金币消耗足够
        int tItemId = tRefData.costId;
        int tCostNum = tRefData.costNum;
        int tOwnNum = Singleton<ItemManager>.Instance.GetItemNum(tItemId);
        if(tOwnNum < tCostNum) {
            return false;
        }

        //2. 碎片消耗足够
        int tFragNum = tRefData.cardCost;
        if(!CanReduceFragment(tFragNum)) {
            return false;
        }

        return true;
    }

    public void Upgrade() {
        if(!CanUpgrade()) {
            return;
        }
        // The item id goes out as a byte, and nothing local changes until OnRecv_Upgrade gets the
        // reply.
        ProtoSender.Send_UGCGlobalSkillUpgrade( ((byte)GetItemId()), OnRecv_Upgrade);
    }

    public override bool CanAddItemLevel(int addLevel) {
        //检测是否超过 UGC 全局技能 等级上限
        if (mLevel.Value + addLevel > RefGeneral.GetIntValue("UGCGlobalSkillMaxLevel")) {
            return false;
        }
        return true;
    }

    protected override void RefreshItemScore() {
        //UGC 全局技能 ，参考卡牌 规则

        RefUGCGlobalSkill tRefData = GetRefData();

        int tScoreBase = RefGeneral.GetIntValue("UGCGlobalSkillScoreBase");
        int tTeamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        float tTeamLevelFactor = RefGeneral.GetFloatValue("UGCScoreTeamLevelFactor");

        // Example: base 50, skillRare 2, growFix 0 and team level 0 give 50 * 2 * 1 * 1 = 100.
        mItemScore.Value = Mathf.FloorToInt( tScoreBase * tRefData.skillRare * (1 + tRefData.growFix) * (1 + tTeamLevel * 0.01f * tTeamLevelFactor) );
    }

    private void OnRecv_Upgrade(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv) {
        switch (protoRecv.InCode) {
            case NetClient.InCodes.UgcQueryUpgradeMapSkillOk:
                // The row is fetched before the level rises, so the deducted fragments match the
                // cost that CanUpgrade checked.
                RefUGCGlobalSkill tRefData = GetRefData ();
                //消耗碎片
                ReduceFragment (tRefData.cardCost);
                //等级提升
                AddItemLevel (1);
                WinMsg.SendMsg (WinMsgType.UgcCardUpgrade);

                break;
            // Failure is only logged, and codes not listed here have no effect.
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("全局技能升级失败 OpNg");
                break;
        }
    }
}
