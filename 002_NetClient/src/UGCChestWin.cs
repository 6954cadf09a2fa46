/*
 * Shows one chest's details and a single button that either starts its countdown or fast-opens it
 * for diamonds. AddSubscribe takes the chest from the UGCChestBiz, checks whether another chest is
 * already opening, and subscribes to the chest's countdown and state so the time, cost and button
 * text follow them. That check reads ugcMapInterface, which OnPreOpen sets. The
 * UGCChestStateChange message repeats the check whenever any chest changes. The window closes
 * itself when the chest reaches Opened or its countdown hits zero.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UGCChestWin : UIBaseWindow
{
    private Image Img_Chest;
    private Text Txt_Name;
    private Text Txt_Time;
    private Text Txt_Num_Cloud;
    private Text Txt_Num_Card;
    private Button Btn_Open;
    private Text Txt_Num_Cost;
    private Text Txt_Tips;
    private GameObject Go_Cost;
    private Text Txt_Open;

    IUGCMapInterface ugcMapInterface;

    private UGCChestControl curChest;
    private List<UGCChestControl> ugcChestList;
    private UGCChestBiz biz;

    /// <summary>
    /// True when another chest is in InTheOpen; a chest in Closs can then only be fast-opened for a
    /// cost.
    /// </summary>
    private bool isHaveOtherChestInTheOpen;
    /// <summary>
    /// Last diamond cost computed from the countdown; the click handler compares it with the
    /// diamond balance.
    /// </summary>
    private int costNum;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Img_Chest = UGUITool.GetChildControl<Image>(gameObject, "Go_UGCItemBox/Go_Chest/Go_Chest/Btn_Chest");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCItemBox/Go_Chest/Go_Chest/Txt_Name");
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCItemBox/Go_Chest/Go_Time/Txt_Time");
        Txt_Num_Cloud = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCItemBox/Go_Chest/Go_Reward/Go_RewardItem/Go_RewardItem0/Txt_Num");
        Txt_Num_Card = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCItemBox/Go_Chest/Go_Reward/Go_RewardItem/Go_RewardItem1/Txt_Num");
        Btn_Open = UGUITool.GetChildControl<Button>(gameObject, "Go_Btn/Btn_Open");
        Txt_Num_Cost = UGUITool.GetChildControl<Text>(gameObject, "Go_Btn/Btn_Open/Go_Cost/Txt_Num");
        Txt_Tips = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCItemBox/Txt_Tips");
        Go_Cost = transform.Find("Go_Btn/Btn_Open/Go_Cost").gameObject;
        Txt_Open = UGUITool.GetChildControl<Text>(gameObject, "Go_Btn/Btn_Open/Text");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Open.onClick.AddListener(Btn_Open_OnClick);

        MsgSender.RegisterMsg(SendType.UGCChestStateChange, OnUGCChestStateChange);
    }

    protected override void OnPreClose()
    {

        base.OnPreClose();
        Btn_Open.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.UGCChestStateChange, OnUGCChestStateChange);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (UGCChestBiz)windowBiz;
        curChest = biz.ctrl;
        isHaveOtherChestInTheOpen = false;
        // Chests are matched by index, so the current chest never counts as another opening chest.
        for (int i = 0; i < ugcMapInterface.GetUGCChestList().Count; i++)
        {
            if (ugcMapInterface.GetUGCChestList()[i].state.Value == UGCChestState.InTheOpen && ugcMapInterface.GetUGCChestList()[i].index != curChest.index)
            {
                isHaveOtherChestInTheOpen = true;
            }
        }

        subscribe.Add(curChest.cdTime.Subscribe(x =>
        {
            OnCDTimeChange(x);
        }));
        // OnStateChange reads isHaveOtherChestInTheOpen, so the flag has to be computed above
        // before this subscription.
        subscribe.Add(curChest.state.Subscribe(x =>
        {
            OnStateChange(x);
        }));

        RefreshUI();
    }

    /// <summary>
    /// Runs for any chest's state message; only a chest still in Closs needs its button refreshed,
    /// because the other states do not read the flag.
    /// </summary>
    private void OnUGCChestStateChange(params object[] _objs)
    {
        isHaveOtherChestInTheOpen = false;
        for (int i = 0; i < ugcMapInterface.GetUGCChestList().Count; i++)
        {
            if (ugcMapInterface.GetUGCChestList()[i].state.Value == UGCChestState.InTheOpen && ugcMapInterface.GetUGCChestList()[i].index != curChest.index)
            {
                isHaveOtherChestInTheOpen = true;
            }
        }
        Txt_Tips.gameObject.SetActive(isHaveOtherChestInTheOpen);
        if (curChest.state.Value == UGCChestState.Closs)
        {
            OnStateChange(curChest.state.Value);
        }
    }

    /// <summary>
    /// A chest in Closs shows the cost and the fast-open text only when another chest is opening;
    /// an opening chest always shows the cost; Opened closes this window.
    /// </summary>
    private void OnStateChange(UGCChestState _stage)
    {
        switch (_stage)
        {
            case UGCChestState.Closs:
                if (isHaveOtherChestInTheOpen)
                {
                    Go_Cost.SetActive(true);
                    Txt_Open.text = GameMessage.GetLang("UGCChestWarn_2");
                }
                else
                {
                    Go_Cost.SetActive(false);
                    Txt_Open.text = GameMessage.GetLang("UGCChestWarn_1");
                }
                break;
            case UGCChestState.InTheOpen:
                Go_Cost.SetActive(true);
                Txt_Open.text = GameMessage.GetLang("UGCChestWarn_2");
                break;
            case UGCChestState.Opened:
                Singleton<UIWindowController>.Instance.CloseWindow(nameof(UGCChestWin), true);
                break;
        }
    }
    private void OnCDTimeChange(int _time)
    {
        // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
        Txt_Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _time / 3600, _time % 3600 / 60, _time % 60);
        // The cost is charged per started 10-minute block: 601 seconds gives 2 blocks times the
        // UgcChestCostFix value, and 0 seconds costs 0.
        costNum = Mathf.CeilToInt(_time / 600f) * RefGeneral.GetIntValue("UgcChestCostFix", 0);
        Txt_Num_Cost.text = costNum.ToString();
        // Red text shows that the current diamond balance is below the cost.
        if (costNum > Singleton<CurrencyMgr>.Instance.DiamondCount.Value)
        {
            Txt_Num_Cost.color = Constant.CatColorRed;
        }
        else
        {
            Txt_Num_Cost.color = Constant.CatColorWhite;
        }
        if (_time == 0)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(nameof(UGCChestWin), true);
        }
    }
    public void RefreshUI()
    {
        if (curChest != null)
        {
            Txt_Tips.gameObject.SetActive(isHaveOtherChestInTheOpen);
            RefIcon.SetSprite(Img_Chest, curChest.ChestData.closeIcon);
            Txt_Name.text = GameMessage.GetLang(curChest.ChestData.BoxName);
            for (int i = 0; i < curChest.ChestData.ItemList.Count; i++)
            {
                // Only the entry whose item id equals ConsumerType.Cloud sets the cloud range,
                // reading the min and max lists at the same position.
                if (curChest.ChestData.ItemList[i] == (int)ConsumerType.Cloud)
                {
                    Txt_Num_Cloud.text = string.Format("{0}-{1}", curChest.ChestData.ItemCountMinList[i], curChest.ChestData.ItemCountMaxList[i]);
                }
            }
            if (curChest.ChestData.cardNum.Count >= 2)
            {
                // The range is written as cardNum[1] then cardNum[0]; with fewer than two entries
                // the text is left as it was.
                Txt_Num_Card.text = string.Format("{0}-{1}", curChest.ChestData.cardNum[1], curChest.ChestData.cardNum[0]);
            }
        }
    }
    private void Btn_Open_OnClick()
    {
        // Follows OnStateChange: a chest in Closs with no other chest opening starts its countdown
        // for free; otherwise the cost is checked and a shortfall goes to ProcessItemLack(1)
        // instead of a fast open. Opened does nothing.
        switch (curChest.state.Value)
        {
            case UGCChestState.Closs:
                if (isHaveOtherChestInTheOpen)
                {
                    if (costNum > Singleton<CurrencyMgr>.Instance.DiamondCount.Value)
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(1);
                    }
                    else
                    {
                        curChest.Send_FastOpen();
                    }
                }
                else
                {
                    curChest.Send_StartChestCountdown();
                }
                break;
            case UGCChestState.InTheOpen:
                if (costNum > Singleton<CurrencyMgr>.Instance.DiamondCount.Value)
                {
                    Singleton<ItemManager>.Instance.ProcessItemLack(1);
                }
                else
                {
                    curChest.Send_FastOpen();
                }
                break;
        }
    }
}
