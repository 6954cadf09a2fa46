/*
 * Shows a confirmation dialog for buying one extra arena challenge attempt. Opening the window
 * wires both buttons and computes how many purchases remain: the VIP level's allowance minus
 * purchases already made. Closing the window removes those listeners again. Confirm checks the
 * remaining count first and then requires a diamond balance of at least 10 before calling
 * BuyChallenge(1) on the persistent arena data interface. Cancel and Escape both close the window
 * by its type name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AsyncArenaPurchaseWin : UIBaseWindow, IEscapeClickHandler
{

    private Button Btn_Cancel = null;
    private Button Btn_Ensure = null;
    private Text Txt_TimeLeftTimes = null;
    private Text Txt_Buy = null;
    /// <summary>
    /// Remaining purchases, recomputed by Initinfo on every open and read by the confirm handler.
    /// </summary>
    private int Buytime = 0;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Cancel = UGUITool.GetChildControl<Button>(gameObject, "Go_AsyncArenaPurchase/Go_ButtonGrid/Btn_Cancel");
        Btn_Ensure = UGUITool.GetChildControl<Button>(gameObject, "Go_AsyncArenaPurchase/Go_ButtonGrid/Btn_Ensure");
        Txt_TimeLeftTimes = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaPurchase/Go_ButtonGrid/Btn_Ensure/Go_TimeLeft/Txt_TimeLeftTimes");
        Txt_Buy = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaPurchase/Txt_Buy");
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on each open and removed in OnPreClose, so reopening the window does
        // not stack duplicate handlers.
        Btn_Cancel.onClick.AddListener(BtnCancel_OnClick);
        Btn_Ensure.onClick.AddListener(BtnEnsure_OnClick);
        Initinfo();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Cancel.onClick.RemoveAllListeners();
        Btn_Ensure.onClick.RemoveAllListeners();
    }
    private void Initinfo()
    {
        RefVip tempVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        // The clamp keeps the count non-negative, e.g. an allowance of 5 with 7 already bought
        // gives -2, shown as 0.
        Buytime = Mathf.Clamp(tempVip.arenaFightTimes - Singleton<CharacterMgr>.Instance.ArenaFightCountBuy, 0, int.MaxValue);
        Txt_TimeLeftTimes.text = GameMessage.GetLang("RemainTimes", Buytime);
        Txt_Buy.text = GameMessage.GetLang("Arenachallengeattemptpurchase", RefGeneral.GetIntValue("ArenaPurchase", 0));
    }

    private void BtnCancel_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnCancel_OnClick();
            return true;
        }
        return false;
    }

    private void BtnEnsure_OnClick()
    {
        // Out of purchases: show a tip and stop before the diamond check or any purchase request.
        if (Buytime<=0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BuyTimesTips"), 200, 1f);
            return;
        }
        else if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < 10)
        {
            // With fewer than 10 diamonds, the item-shortage handling runs instead of the
            // purchase.
            Singleton<ItemManager>.Instance.ProcessItemLack(1);
            return;
        }
        IAsyncArenaData iData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        iData.BuyChallenge(1); 
    }
}
