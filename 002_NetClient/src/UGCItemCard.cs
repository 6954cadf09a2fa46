/*
 * Wraps one owned UGC monster card whose level picks its RefMosterCard row. Upgrade checks the
 * level cap, the cost item held in ItemManager and the fragment count, then sends a server
 * request. Only the success reply in OnRecv_Upgrade takes the fragments, raises the level by one
 * and posts a UI message. The score is rebuilt from the current row and the team level.
 */
using UnityEngine;

public class UGCItemCard : UGCItem, IUGCUpgradableItem {

    public UGCItemCard(int itemId, int level, int itemNum) : base(itemId, level, itemNum) {
    }

    public override int GetRefDataId() {
        return CatMathUtil.UGCCardRefDataId(mItemId, mLevel.Value);
    }

    public RefMosterCard GetRefData() {
        int tRefDataId = GetRefDataId();
        return RefMosterCard.GetRefData(tRefDataId);
    }

    public RefMosterCard GetNextData() {
        int tRefDataId = GetRefDataId() + 1;
        return RefMosterCard.GetRefData(tRefDataId);
    }

    //是否可以继续升级
    //(目标等级 未超过 上限等级) 并且 (消耗资源足够) 
    public bool CanUpgrade() {
        if(!CanAddItemLevel(1)) {
            return false;
        }

        // Costs come from the current level's row, so they are the price of going from this level
        // to the next.
        RefMosterCard tRefData = GetRefData();
        int tNeedNum = tRefData.costNum;
        int tCostNum = Singleton<ItemManager>.Instance.GetItemNum(tRefData.costId);
        if(tCostNum < tNeedNum) {
            return false;
        }

        //检测碎片消耗
        //必须可以进行扣减消耗
        if (!CanReduceFragment (tRefData.cardCost)) {
            return false;
        }

        return true;
    }

    public void Upgrade() {
        if(!CanUpgrade()) {
            return;
        }

        ProtoSender.Send_UGCCardUpgrade(((byte)GetItemId()), OnRecv_Upgrade);
    }

    public override bool CanAddItemLevel(int addLevel) {
        //检测是否超过 UGC 卡牌 等级上限
        if (mLevel.Value + addLevel > RefGeneral.GetIntValue("UGCCardMaxLevel")) {
            return false;
        }
        return true;
    }

    protected override void RefreshItemScore() {
        //UGC 卡牌，参考怪卡 规则
        //积分=落地积分a*怪卡稀有度b*（1+成长修正系数c）*（1+队长等级*0.01*队长等级加成系数d）

        RefMosterCard tRefData = GetRefData ();

        int tScoreBase = RefGeneral.GetIntValue ("UGCCardScoreBase");
        int tTeamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        float tTeamLevelFactor = RefGeneral.GetFloatValue ("UGCScoreTeamLevelFactor");

        // Example: base 100, rarity 3, growFix 0.5, team level 50 and factor 0.5 give 100 * 3 *
        // 1.5 * 1.25 = 562.5, which is floored to 562.
        mItemScore.Value = Mathf.FloorToInt( tScoreBase * tRefData.cardRare * (1 + tRefData.growFix) * (1 + tTeamLevel * 0.01f * tTeamLevelFactor) );
    }

    private void OnRecv_Upgrade(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv) {
        switch (protoRecv.InCode) {
            case NetClient.InCodes.UgcQueryUpgradeMobCardOk:
                // The row is read before AddItemLevel, so the fragments taken are the pre-upgrade
                // cost that CanUpgrade checked.
                RefMosterCard tRefData = GetRefData ();
                //碎片消耗
                ReduceFragment( tRefData.cardCost );
                //等级提升
                AddItemLevel (1);
                WinMsg.SendMsg (WinMsgType.UgcCardUpgrade);
                CatDebugger.Log ("升级成功");
                break;
            // A refusal only logs and leaves the level and fragments unchanged; other codes do
            // nothing.
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("卡牌升级失败 OpNg");
                break;
        }
    }
}
