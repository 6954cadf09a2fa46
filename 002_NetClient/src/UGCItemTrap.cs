/*
 * Models one placeable trap item: how many copies can still be set, whether it may be upgraded,
 * and its score, all read from the reference row for its item id and current level. The
 * constructor seeds the placeable count from that row's setNum. Use and Recycle then move the
 * count between zero and setNum, raising TrapStateChangeEvent when it becomes empty or stops being
 * empty. Upgrade only sends a request, and AddItemLevel(1) runs in OnRecv_Upgrade when the reply
 * reports success.
 */
using System;
using NetClient;
using UniRx;
using UnityEngine;

public class UGCItemTrap : UGCItem, IUGCUpgradableItem
{
    public UGCItemTrap(int itemId, int level, int itemNum)
        : base(itemId, level, itemNum)
    {
        var refData = GetRefData();
        // Starts with every copy available, taking the count from the setNum of the row for the
        // level passed in.
        mCanSetNum.Value = refData.setNum;
    }

    public override int GetRefDataId()
    {
        return CatMathUtil.UGCTrapRefDataId(mItemId, mLevel.Value);
    }

    public RefUGCTrap GetNextData()
    {
        var refDataId = GetRefDataId();
        // Reads the row one id above the current level's row.
        return RefUGCTrap.GetRefData(refDataId + 1);
    }

    public RefUGCTrap GetRefData()
    {
        var refDataId = GetRefDataId();
        return RefUGCTrap.GetRefData(refDataId);
    }

    #region interface

    public bool CanMaxUpgrade()
    {
        // Passes only while the level plus one stays within the UGCTrapMaxLevel general value (see
        // IsMaxLevel), then applies the same material check as CanUpgrade.
        if (!IsMaxLevel(1))
        {
            return false;
        }

        var refData = GetRefData();
        var costIds = refData.costId;
        var costNums = refData.costNum;

        // Costs come from the current level's row, and costNum is indexed in step with costId, so
        // it needs at least as many entries. A single material below its amount fails the check,
        // and an empty cost list passes.
        for (var i = 0; i < costIds.Count; i++)
        {
            var costId = costIds[i];
            var costNum = costNums[i];
            var hasNum = ItemManager.Instance.GetItemNum(costId);
            if (hasNum < costNum)
            {
                return false;
            }
        }

        return true;
    }

    public bool CanUpgrade()
    {
        // The cap here is the float island's TrapLevelLimit rather than the global max level.
        if (!CanAddItemLevel(1))
        {
            return false;
        }

        var refData = GetRefData();
        var costIds = refData.costId;
        var costNums = refData.costNum;

        for (var i = 0; i < costIds.Count; i++)
        {
            var costId = costIds[i];
            var costNum = costNums[i];
            var hasNum = ItemManager.Instance.GetItemNum(costId);
            if (hasNum < costNum)
            {
                return false;
            }
        }

        return true;
    }

    public void Upgrade()
    {
        if (!CanUpgrade())
        {
            return;
        }

        // The item id is narrowed to a byte for the message; nothing changes locally until
        // OnRecv_Upgrade gets the reply.
        ProtoSender.Send_UGCGlobalUpgradeTrap((byte)GetItemId(), OnRecv_Upgrade);
    }

    public override bool CanAddItemLevel(int addLevel)
    {
        var cityData = PersistentMgr.Instance.GetInterface<IMainCityData>();
        var floatIslandData = cityData.GetBuildingData(BuildingType.FloatIsland);
        // The limit is looked up by the float island building's level; at a limit of 5, a level 4
        // trap can add 1 but a level 5 trap cannot.
        var refData_floatIslandRank = RefFloatIslandRank.GetRefData(floatIslandData.Level.Value);
        if (mLevel.Value + addLevel > refData_floatIslandRank.TrapLevelLimit)
        {
            return false;
        }

        return true;
    }

    public bool IsMaxLevel(int addLevel = 1)
    {
        // Returns true while the level after adding stays at or below the configured value, and
        // false once it would pass it.
        if (mLevel.Value + addLevel > RefGeneral.GetIntValue("UGCTrapMaxLevel", 0))
        {
            return false;
        }

        return true;
    }

    #endregion

    #region use or recycle

    public bool Use()
    {
        if (mCanSetNum.Value <= 0)
        {
            return false;
        }

        mCanSetNum.Value -= 1;
        // The event fires only on the step down to zero, not on every use.
        if (mCanSetNum.Value == 0 && TrapStateChangeEvent != null)
        {
            TrapStateChangeEvent();
        }

        return true;
    }

    public bool Recycle()
    {
        var refData = GetRefData();
        // Caps the count at the setNum of the current level's row.
        if (mCanSetNum.Value >= refData.setNum)
        {
            return false;
        }

        mCanSetNum.Value += 1;
        // Fires only when the count comes back from zero, so listeners see each empty/non-empty
        // change once.
        if (mCanSetNum.Value == 1 && TrapStateChangeEvent != null)
        {
            TrapStateChangeEvent();
        }

        return true;
    }

    public Action TrapStateChangeEvent;
    public ReactiveProperty<int> mCanSetNum = new ReactiveProperty<int>(0);

    #endregion

    #region score

    protected override void RefreshItemScore()
    {
        var refData = GetRefData();
        var scoreBase = RefGeneral.GetIntValue("UGCTrapScoreBase", 0);

        var teamLevel = CharacterMgr.Instance.TeamLevel.Value;
        var scoreTeamLevelFactor = RefGeneral.GetFloatValue("UGCScoreTeamLevelFactor", 0);

        // Example: base 100, growFix 0.5, team level 50 and factor 0.2 give 100 × 1.5 × (1 + 0.5 ×
        // 0.2) = 165. Dividing by 100f keeps the team term fractional, and the product is floored.
        mItemScore.Value = Mathf.FloorToInt(scoreBase * (1 + refData.growFix) *
                                            (1 + teamLevel / 100f * scoreTeamLevelFactor));
    }

    #endregion

    #region recv

    private void OnRecv_Upgrade(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            // Only a success code raises the level and sends the card upgrade message; OpNg only
            // logs, and any other code is ignored.
            case InCodes.UgcQueryUpgradeTrapOk:
                AddItemLevel(1);
                WinMsg.SendMsg(WinMsgType.UgcCardUpgrade);
                break;

            case InCodes.OpNg:
                CatDebugger.Log("陷阱升级失败 OpNg");
                break;
        }
    }

    #endregion
}
