/*
 * Vigour item that reads its held count from OtherItemDict and handles the server's reply to a use
 * request.
 */
using NetClient;


public partial class VigorDanItem  : Item,IItemUseNumLimit,IItemUse
{
    public VigorDanItem(int itemId) :base(itemId)
    {
    }

    //获取道具数量
    public int VigourDanItemNum()
    {
        ItemStack itemStack;
            // Returns 0 when no stack exists for this ItemID; no item-type check is made.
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


                // Sums each gained entry's _quantity, broadcasts ResourceBuyReturn and shows the
                // success tip with the total. OpNg only logs.
                var ownItemList = batch._item_set;
                int ownItemCounts = 0;
                for (int i = 0; i < ownItemList.Count; i++)
                {
                    int oneType = (int)ownItemList[i]._quantity;
                    ownItemCounts += oneType;
                }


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
}
