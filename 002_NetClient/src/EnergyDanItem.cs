/*
 * Energy item that checks locally before asking the server to consume it, then reports the amount
 * gained. Use shows a tip and stops when fewer items are held than requested or energy is already
 * at 500; otherwise it sends the use request. The reply handler totals the gained quantities,
 * broadcasts ResourceBuyReturn and shows a success tip. GetCurMaxCanUseNum works out how many
 * items fit under the energy cap.
 */
using NetClient;

public class EnergyDanItem  : Item,IItemUseNumLimit,IItemUse
{
    public EnergyDanItem(int itemId) :base(itemId)
    {
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="itemNum">道具数量</param>
    public void Use(int itemNum)
    {
        int ItemNum = GetItemNum();
        if (itemNum > ItemNum)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("ItemNumNotEnough").Content, RefLanguage.GetLanguage(UniformRefdata.Name).Content), 200f, 1f);
            return;
        }

        // This fixed 500 threshold is separate from the EnergyUpperLimit used by
        // GetCurMaxCanUseNum.
        int BuyMaxNum = 500;
        int curHaveNum = Singleton<CurrencyMgr>.Instance.Energy.Value;
        if (curHaveNum >= BuyMaxNum)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyFull").Content, 200f, 1f);
            return;
        }
        ProtoSender.Send_UseItem((ushort)this.UniformRefdata.ItemID, (ushort)itemNum, OnRecv_UseItem);
    }

    private void OnRecv_UseItem(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GainItemBatch:

                GainItemBatch batch = new GainItemBatch();
                _protoRecv.UnPack(batch);
                var ownItemList = batch._item_set;
                int ownItemCounts = 0;
                for (int i = 0; i < ownItemList.Count; i++)
                {
                    int oneType = (int)ownItemList[i]._quantity;
                    ownItemCounts += oneType;
                }
                MsgSender.SendMsg(SendType.ResourceBuyReturn, null);
                GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("EnergyDanUseSuccess").Content, ownItemCounts), 200f, 1f);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("使用失败");
                break;
            default:
                break;

        }
    }

    public int GetCurMaxCanUseNum()
    {
        int curValue = Singleton<CurrencyMgr>.Instance.Energy.Value;
        int UpValue = Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value;
        int MaxGetNum = GetAddResNumPer();

        if (MaxGetNum <= 0)
        {
            CatDebugger.LogError("分母为0");
            return 0;
        }
        // Integer division: a cap of 120, current 50 and 30 per item give 70 / 30 = 2. When
        // current exceeds the cap the difference is negative, and the result can be too, for
        // example -80 / 30 = -2.
        int CanUseMaxNum = (UpValue - curValue) / (MaxGetNum);
        return CanUseMaxNum;
    }
}
