/*
 * Card image that reveals a draw result. Outside LevelChallenge dungeons it watches the draw count
 * from IAsyncBattleResultData. A click spends one draw and shows the drawn equipment or item. If
 * the count reaches zero before any click, a fixed fallback item appears after 1.5 seconds.
 * Whichever happens, the subscriptions are disposed once something is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UniRx;

public class DrawCardImg : MonoBehaviour, IPointerClickHandler
{
    private Image imgItem;
    private Text txtItemName;
    private Text txtItemNum;
    private IAsyncBattleResultData iAsyncBattleResultData;
    private List<IDisposable> subscribe = new List<IDisposable>();
    private bool isget = false;
    /// <summary>
    /// Stays true until the first accepted click. While it is true, a draw count of zero schedules
    /// the fallback item.
    /// </summary>
    private bool isRandomitem = true;

    void Awake()
    {
        imgItem = UGUITool.GetChildControl<Image>(gameObject, "Img_Item");
        txtItemName = UGUITool.GetChildControl<Text>(gameObject, "Txt_ItemName");
        txtItemNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_ItemNum");
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
        {
            iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            subscribe.Add(iAsyncBattleResultData.GetDrawNum().Subscribe(x =>
            {
                GetRandomItem(x);
            }));
        }
    }

    private void GetItem(string _icon, string _name, int _num)
    {
        RefIcon.SetSprite(imgItem, _icon);
        imgItem.gameObject.SetActive(true);
        txtItemName.text = GameMessage.GetLang(_name);
        txtItemName.gameObject.SetActive(true);
        txtItemNum.text = string.Format("x{0}", _num);
        txtItemNum.gameObject.SetActive(true);
    }

    private void GetItem(ItemStack _item)
    {
        if (_item == null)
        {
            return;
        }
        RefIcon.SetSprite(imgItem, _item.Item.UniformRefdata.Icon);
        imgItem.gameObject.SetActive(true);
        txtItemName.text = GameMessage.GetLang(_item.Item.UniformRefdata.Name);
        txtItemName.gameObject.SetActive(true);
        txtItemNum.text = string.Format("x{0}", _item.Count);
        txtItemNum.gameObject.SetActive(true);
    }

    private void GetRandomItem(int _num)
    {
        if (isRandomitem && _num == 0)
        {
            // Invoke finds the method by its name string, so renaming InvokeToDraw silently stops
            // the fallback.
            Invoke("InvokeToDraw", 1.5f);
        }
    }
    private void InvokeToDraw()
    {
        GetItem("3201", "ItemName_3201", 1);
        Dispose();
    }

    /// <summary>
    /// Disposes every stored subscription but leaves them in the list. Later draw count changes are
    /// no longer observed.
    /// </summary>
    private void Dispose()
    {
        for (int i = 0; i < subscribe.Count; i++)
        {
            subscribe[i].Dispose();
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
        {
            iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            int itemNum = iAsyncBattleResultData.GetDrawNum().Value;
            if (itemNum <= 0)
            {
                return;
            }
            // Cleared before SetDrawNum, so a zero count reported back through the subscription
            // cannot schedule the fallback over the item shown by this click.
            isRandomitem = false;
            itemNum--;
            iAsyncBattleResultData.SetDrawNum(itemNum);
            string itemIcon = string.Empty;
            string itemName = string.Empty;
            int itemCount = 0;
            // Both loops overwrite the same three values. The result is the last equipment entry,
            // replaced by the last item entry when the item list is not empty. With both lists
            // empty the icon stays empty and nothing is shown.
            Dictionary<int, HeroEquip> equipDraws = iAsyncBattleResultData.GetEquiDraw();
            List<int> keylist = new List<int>(equipDraws.Keys);
            HeroEquip item = new HeroEquip();
            for (int i = 0; i < keylist.Count; i++)
            {
                equipDraws.TryGetValue(keylist[i], out item);
                itemIcon = item.Item.UniformRefdata.Icon;
                itemName = item.Item.UniformRefdata.Name;
                itemCount = item.Count.Value;
            }

            List<ItemStack> itemlist = iAsyncBattleResultData.GetItemDraw();
            for (int i = 0; i < itemlist.Count; i++)
            {
                itemIcon = itemlist[i].Item.UniformRefdata.Icon;
                itemName = itemlist[i].Item.UniformRefdata.Name;
                itemCount = itemlist[i].Count.Value;
            }
            if (itemIcon != string.Empty)
            {
                GetItem(itemIcon, itemName, itemCount);
                Dispose();
            }
        }
    }
}
