/*
 * Shows a quick rob result from the RobBiz passed as the window's biz, with the quantity of reward
 * item id 4 as the coin text. Closing sends RobQuickEnd and closes both the battle window and this
 * window. If nothing was robbed, closing also asks for opponents again for the same fragment.
 */
using UnityEngine.UI;

public class RobFailureWin : UIBaseWindow
{
    Button closeBtn;
    private RobBiz robBiz;
    private Text Txt_Coin;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        closeBtn = UGUITool.GetChildControl<Button>(transform.gameObject, "Btn_Confirm");
        Txt_Coin = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Resource/Go_TeamExp/Txt_Coin");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        closeBtn.onClick.AddListener(OnCloseBtnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        robBiz = windowBiz as RobBiz;
        // Only the first matching entry is shown; with no match, the text keeps its previous
        // value.
        for (int i = 0; i < robBiz.robResultModel.GetGainItemBatch._item_set.Count; i++)
        {
            if (robBiz.robResultModel.GetGainItemBatch._item_set[i]._item_id == 4)
            {
                Txt_Coin.text = robBiz.robResultModel.GetGainItemBatch._item_set[i]._quantity.ToString();
                break;
            }
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseBtnClick()
    {
        MsgSender.SendMsg(SendType.RobQuickEnd);
        Singleton<UIWindowController>.Instance.CloseWindow("RobBattleWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("RobFailureWin", true);
        if (!robBiz.robResultModel.GetRobSuccess)
        {
            // Reuses the current selection, so the player list refreshes for the same fragment.
            robBiz.ChangePlayerOrOpenPlayerWin();
        }
    }
}
