/*
 * Item that asks the server to consume itself: Use sends the stored id and a count, and the reply
 * handler only logs on OpNg.
 */
using NetClient;

public class DiamondItem : Item,IItemUse
{
    private int mId;
    /// <summary>
    /// Uses the parameterless base constructor, so UniformRefdata is an empty RefUniformItem and
    /// the id lives only in mId.
    /// </summary>
    public DiamondItem(int id)
    {
        mId = id;
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="itemNum">道具数量</param>
    public void Use(int itemNum)
    {
        ProtoSender.Send_UseItem((ushort)mId, (ushort)itemNum, OnRecv_UseItem);
    }

    private void OnRecv_UseItem(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GainItemBatch:
                GainItemBatch batch = new GainItemBatch();
                _protoRecv.UnPack(batch);
                break;
            case InCodes.OpNg:
                CatDebugger.Log("使用失败");
                break;
            default:
                break;
        }
    }
}
