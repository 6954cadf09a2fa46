/*
 * Holds the data for one item exchange: the reward item, the exchange id, and the parsed cost
 * items with their amounts. The constructor splits the two semicolon-separated cost strings in
 * parallel. It then sets maxCount to the smaller of the caller's cap and the number of exchanges
 * the player's owned cost items can pay for.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class ItemRedeemBiz : CatBizBase
{
    public int ItemID;
    public int ItemNum;   
    public int ExChangeId;  //兑换Id
    public List<int> costItemId = new List<int>();
    public List<int> costItemNum = new List<int>();
    public int maxCount;

    public ItemRedeemBiz(int _itemId,int _itemNum,int _exChangeId,int _maxCount, string _costItemId, string _costItemNum)
    {
        ItemID = _itemId;
        ExChangeId = _exChangeId;
        ItemNum = _itemNum;

        string[] costId = _costItemId.Split(';');
        string[] costNum = _costItemNum.Split(';');
        // When the lengths differ, both cost lists stay empty, and that drives maxCount to at most
        // zero below.
        if (costId.Length != costNum.Length)
        {
            CatDebugger.LogError("_costItemId 与 _costItemNum 数量对应不上");
        }
        else
        {
            for (int i = 0; i < costId.Length; i++)
            {
                // A bad entry is skipped in both lists together, so the two lists keep index
                // alignment.
                var itemId = 0;
                var itemCount = 0;
                bool idOk = int.TryParse(costId[i], out itemId);
                if (!idOk)
                {
                    CatDebugger.LogError($"_costItemId 第{i}个不能被 TryParse");
                }

                bool numOk = int.TryParse(costNum[i], out itemCount);
                if (!numOk)
                {
                    CatDebugger.LogError($"_costItemNum 第{i}个不能被 TryParse");
                }

                if (idOk && numOk)
                {
                    costItemId.Add(itemId);
                    costItemNum.Add(itemCount);
                }
            }

        }

        int maxExChangeCount = 0;
        // Uses integer division per cost: owning 25 of an item that costs 10 allows 2 exchanges,
        // and the scarcest cost sets the limit. With no cost entries, the value stays 0.
        for (int i = 0; i < costItemId.Count; i++)
        {
            if (i == 0)
            {
                maxExChangeCount = Singleton<ItemManager>.Instance.GetItemNum(costItemId[i]) / costItemNum[i];
            }
            else
            {
                maxExChangeCount = Math.Min(maxExChangeCount, Singleton<ItemManager>.Instance.GetItemNum(costItemId[i])/costItemNum[i]);
            }
        }

        maxCount=Math.Min(_maxCount, maxExChangeCount);
    }
}
