/*
 * Uses vigor items. Use shows a tip and stops if the requested amount exceeds the owned count or
 * current vigor is already at the "VigorAbsoluteValue" cap. Otherwise it sends the use request.
 * GetCurMaxCanUseNum works out how many items fit under that cap.
 */
using System.Collections.Generic;
using NetClient;

public partial class VigorDanItem : Item,IItemUseNumLimit,IItemUse {
    public void Use(int itemNum)
    {
        // 如果数量不足
        int ownNum = GetItemNum();
        if (itemNum > ownNum)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("ItemNumNotEnough").Content, 
                RefLanguage.GetLanguage(UniformRefdata.Name).Content), 200f, 1f);
            return;
        }

        // 如果精力满了(提示)
        int maxVigor = RefGeneral.GetIntValue("VigorAbsoluteValue", 0);
        int curVigor = Singleton<CurrencyMgr>.Instance.Vigor.Value;
        if (curVigor >= maxVigor)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("VigorFull").Content, 200f, 1f);
            return;
        }

        // The item id and count are narrowed to ushort for the protocol message.
        ProtoSender.Send_UseItem((ushort)UniformRefdata.ItemID, (ushort)itemNum, OnRecv_UseItem);
     }

    public int GetCurMaxCanUseNum()
    {
        int curVigor = Singleton<CurrencyMgr>.Instance.Vigor.Value;
        int maxVigor = RefGeneral.GetIntValue("VigorAbsoluteValue", 0);
        int addValue = GetAddResNumPer();
        if (addValue <= 0)
        {
            CatDebugger.Log("分母为0");
            return 0;
        }
        // Integer division rounds down. For example, a cap of 100, current vigor of 75 and 10 per
        // item gives 2.
        return (maxVigor - curVigor)/addValue;
    }
}
