/*
 * Shows a limited-time flash-sale offer for the static goodId. On open it asks the Lua controller
 * for that offer's data, fills the title, price, portrait and up to four reward slots from
 * ItemIdList and ItemNumList, and starts a countdown on the time label. Button listeners are added
 * after opening and all removed before closing, so each open attaches them once. Recharge passes
 * goodId to the Lua payment method unless isPurchased is set or the countdown has ended. When the
 * countdown ends the window closes itself and shows the end tip, and closeCallBack runs once after
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ActivityFlashSalesWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Close;
    private Button Btn_Recharge;
    private Text Txt_Time;
    /// <summary>
    /// Fixed at four slots: OnInitGUI binds them to Go_Item1 to Go_Item4, and SetUiInfo hides any
    /// slot at or past ItemIdList.Count.
    /// </summary>
    private GameObject[] Go_ItemArray = new GameObject[4];
    private Text Txt_Recharge;
    private Text Txt_Title;
    private Image Img_Character;

    /// <summary>
    /// Read by index together with ItemNumList in SetUiInfo, so ItemNumList needs at least as many
    /// entries as this list.
    /// </summary>
    public List<int> ItemIdList = new List<int>();             //道具名字
    public List<int> ItemNumList = new List<int>();            //道具数量

    // 窗口关闭回调
    public Action closeCallBack = null;

    /// <summary>
    /// Static, so it is set before the window opens and shared by every instance; OnPreOpen,
    /// SetUiInfo and the recharge click all read it.
    /// </summary>
    public static int goodId = 0;
    /// <summary>
    /// Static flag checked first on a recharge click; while true the click does nothing, not even
    /// the end tip.
    /// </summary>
    public static bool isPurchased = false;
    /// <summary>
    /// Reset on each open and set by OnActivityOver, so the recharge click shows the end tip
    /// instead of requesting payment.
    /// </summary>
    bool isActivityOver = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        {
            Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityFlashSales/Btn_Close");
            Btn_Recharge = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityFlashSales/Go_FirstCharge/Btn_Recharge");
            Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityFlashSales/Go_FirstCharge/Go_Des/Go_Time/Txt_Time");
            Txt_Title = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityFlashSales/Txt_Title");
            for (int i = 0; i < Go_ItemArray.Length; i++)
            {
                // Slot names are 1-based, so index 0 finds Go_Item1 and index 3 finds Go_Item4;
                // each child must exist for .gameObject to be read.
                Go_ItemArray[i] = transform.Find(string.Format("Go_ActivityFlashSales/Go_FirstCharge/Go_Recharge/Go_ItemList/Go_Item{0}", i + 1)).gameObject;
            }
            Txt_Recharge = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityFlashSales/Go_FirstCharge/Btn_Recharge/Text");
            Img_Character = UGUITool.GetChildControl<Image>(gameObject, "Go_ActivityFlashSales/Go_Portrait/Img_Character");
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Requests the data for goodId before the UI is filled; SetUiInfo then renders whatever
        // lists SetData last assigned.
        GetData(goodId);

        SetUiInfo();

        // Cleared before the countdown restarts, so an expiry from a previous open does not block
        // recharge now.
        isActivityOver = false;

        // The countdown component is added only if the label lacks one, then started from
        // CharacterMgr's discount countdown time with OnActivityOver as its finish callback.
        UGUITool.AddMissingComponent<LuaTextCountDownComponent>(Txt_Time.gameObject).Init(Singleton<CharacterMgr>.Instance.TriggeredDiscountCountdownTime, OnActivityOver);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Paired with RemoveAllListeners in OnPreClose, which keeps one handler per button across
        // repeated opens.
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
        Btn_Recharge.onClick.AddListener(Btn_Recharge_OnClick);
    }

    protected override void OnPreClose()
    {
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Recharge.onClick.RemoveAllListeners();

        // Closes any item tip left open by pressing a reward slot.
        GameMessage.ClosePressTips();

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        if (closeCallBack != null)
        {
            closeCallBack();
            // Cleared after the call so the callback runs once; a later close without a new
            // assignment does nothing.
            closeCallBack = null;
        }        
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
	protected override void AddSubscribe()
    {

    }

    public bool OnEscapeClick()
    {
        // Only an open window handles the escape key; in any other state it returns false to
        // report the key as not handled.
        if(windowState == WindowState.Opened)
        {
            // 关闭窗口
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
            return true;
        }

        return false;
    }

    private void Btn_Close_OnClick()
    {
        // 关闭窗口
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin");
    }

    private void Btn_Recharge_OnClick()
    {
        // Checked before the end flag, so a purchased offer ignores the click silently even after
        // expiry.
        if(isPurchased == true)
        {
            return;
        }

        if (isActivityOver == true)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
            return;
        }

        // 请求充值
        LuaFramework.Util.CallMethod("ActivityTimelimitedRechargeController", "LocalLimitedSaleProcessPlatformPay", goodId);        
    }

    /// <summary>
    /// Finish callback of the countdown started in OnPreOpen: marks the activity over, closes the
    /// window and shows the end tip.
    /// </summary>
    private void OnActivityOver()
    {
        isActivityOver = true;

        // 关闭窗口
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin");
        GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"));
    }


    //所有需要随数据改变的东西
    private void SetUiInfo()
    {
        // The gift config for goodId supplies the title and portrait, while the price text comes
        // from the product config's limit good for the same id.
        RefActivityLocalRecharge data = RefActivityLocalRecharge.GetRefData(goodId);
        Txt_Recharge.text = Singleton<ProductConfigMgr>.Instance.GetLimitGood(goodId).ShowPrice;
        if(data != null)
        {
            Txt_Title.text = GameMessage.GetLang(data.GiftName);
        }
        RefIcon.SetSprite(Img_Character, data.HeroShow);

        for (int i = 0; i < Go_ItemArray.Length; i++)
        {
            // Slots below ItemIdList.Count are shown and filled, the rest hidden; three items show
            // slots 0 to 2 and hide slot 3.
            if (i < ItemIdList.Count)
            {
                Go_ItemArray[i].SetActive(true);
                Image imgBg = UGUITool.GetChildControl<Image>(Go_ItemArray[i], "Img_Bg");
                Image imgIcon = UGUITool.GetChildControl<Image>(Go_ItemArray[i], "Img_Icon");
                Image imgFrame = UGUITool.GetChildControl<Image>(Go_ItemArray[i], "Img_Frame");
                Text txtItemNum = UGUITool.GetChildControl<Text>(Go_ItemArray[i], "Txt_Num");
                Image imgStarLevel = UGUITool.GetChildControl<Image>(Go_ItemArray[i], "Img_StarLevel");

                // A count of 1 shows no number; a count of 5 shows "5".
                if (ItemNumList[i] == 1)
                {
                    txtItemNum.text = string.Empty;
                }
                else
                {
                    txtItemNum.text = ItemNumList[i].ToString();
                }

                // Copied to locals because the press delegate would otherwise capture the shared
                // loop variable i and read the wrong slot later.
                int id = ItemIdList[i];
                RefUniformItem itemData = RefUniformItem.GetRefdata(ItemIdList[i]);
                ImageAction action = UGUITool.AddMissingComponent<ImageAction>(imgFrame.gameObject);
                float time = 0;
                // Pressing the frame opens the equipment tooltip for equip items and the generic
                // press tip for anything else; cancel closes both kinds.
                UnityAction press = delegate ()
                {
                    if (itemData.ItemType == ItemType.Equip)
                    {
                        GameMessage.OpenEquipToolTip(id);
                    }
                    else
                    {
                        GameMessage.OpenPressTips(id);
                    }
                };
                UnityAction cancel = delegate ()
                {
                    GameMessage.CloseEquipToolTip();
                    GameMessage.ClosePressTips();
                };
                action.SetPressEvent(time, press, cancel);

                // An ItemID of 0 leaves this slot's frame, background, icon and star image as they
                // were.
                if (itemData.ItemID != 0)
                {
                    // Normal frame type uses the equipment quality frame and every other type uses
                    // the shard frame; both are keyed by Quality, as is the background.
                    if (itemData.FrameType == (int)ItemFrameType.Normal)
                    {
                        RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", itemData.Quality));
                    }
                    else
                    {
                        RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", itemData.Quality));
                    }

                    RefIcon.SetSprite(imgBg, string.Format("equipQualityBG_{0}", itemData.Quality));
                    RefIcon.SetSprite(imgIcon, itemData.Icon);

                    if (itemData.ItemType == ItemType.Card)
                    {
                        RefCard cardData = RefCard.GetRefData(itemData.ItemID);
                        if (cardData.ItemID != 0)
                        {
                            // Integer division picks the star sprite: StarLv 35 gives 3, so the
                            // name is HeroStarLevel03.
                            RefIcon.SetSprite(imgStarLevel, string.Format("HeroStarLevel0{0}", (cardData.StarLv / 10).ToString()));
                        }
                        // Shown for every card item; if the card lookup has ItemID 0 the star
                        // sprite is left unchanged.
                        imgStarLevel.gameObject.SetActive(true);
                    }
                    else
                    {
                        imgStarLevel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                Go_ItemArray[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 查询数据
    /// </summary>
    public void GetData(int _id)
    {
        // Only forwards the id to the Lua controller and sets no fields itself.
        LuaFramework.Util.CallMethod("ActivityTimelimitedRechargeController", "GetLocalLimitedSaleData", _id);        
    }

    public void SetData(List<int> _ItemIdList, List<int> _ItemNumList)
    {
        // Keeps the given list objects themselves, so later changes made through the caller's
        // references appear at the next SetUiInfo.
        ItemIdList = _ItemIdList;
        ItemNumList = _ItemNumList;
    }
}
