using NetClient;


public class VigorDanItem  : Item,IItemUseNumLimit,IItemUse
{
    public VigorDanItem(int itemId) :base(itemId)
    {
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="itemNum">道具数量</param>
    public void Use(int itemNum)
    {
        // Unlike the energy dan, this sends with no client-side stock or cap check, and the id and
        // count are truncated to ushort.
        ProtoSender.Send_UseItem((ushort)this.UniformRefdata.ItemID, (ushort)itemNum, OnRecv_UseItem);
    }

    //获取道具数量
    public int VigourDanItemNum()
    {
        ItemStack itemStack;
            if (Singleton<ItemManager>.Instance.OtherItemDict.TryGetValue(this.UniformRefdata.ItemID, out itemStack))
            {
                return itemStack.Count.Value;
            }
            else
            {
                return 0;
            }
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


                // Notifies listeners that resources changed, then shows the total quantity gained
                // from the batch.
                MsgSender.SendMsg(SendType.ResourceBuyReturn, null);
                GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("VigorDanUseSuccess").Content, ownItemCounts), 200f, 1f);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("使用失败");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Overall:Vigor精力值道具一次可使用的最大值
    /// 取当前精致和上限的差值 除以 当前道具一次可使用产生的精值
    /// </summary>
    public int GetCurMaxCanUseNum()
    {
        int curValue = Singleton<CurrencyMgr>.Instance.Vigor.Value;
        int UpValue =  Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
        int MaxGetNum = GetAddResNumPer();

        if (MaxGetNum <= 0)
        {
            CatDebugger.LogError("分母为0");
            return 0;
        }
        // Integer division rounds down, e.g. limit 120, current 50, 20 per item gives 3. A
        // non-positive gain value returns 0 to avoid dividing by zero.
        int CanUseMaxNum = (UpValue - curValue) / (MaxGetNum);
        return CanUseMaxNum;
    }
}
