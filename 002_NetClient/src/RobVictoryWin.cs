/*
 * Shows the result of a rob and ends the rob flow. AddSubscribe takes the RobBiz and writes the
 * quantity of the item id 4 entry into Txt_Exp. OnAfterOpen then fills the success texts and the
 * gold through Init. Closing gathers the gained equipment and items for BattleDrawWin and ends the
 * flow after that popup, or at once when there is nothing to show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class RobVictoryWin : UIBaseWindow, IEscapeClickHandler
{

    Text Txt_Exp;
    Text goldText;
    Text noGetText;
    Text getText;
    Text txtTeamExp;
    Button closeBtn;
    RobBiz robBiz;

    
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
         Txt_Exp = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Reward/Go_TeamExp/Txt_Exp");
         goldText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Reward/Go_Gold/Txt_NotShard");
         noGetText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_RobInfo/Txt_NotShard");
         getText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_RobInfo/Txt_GetShard");
         // Uses the same path as Txt_Exp, so both fields refer to one Text.
         txtTeamExp = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Reward/Go_TeamExp/Txt_Exp");
         closeBtn = UGUITool.GetChildControl<Button>(transform.gameObject, "Btn_Quit");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();        
        closeBtn.onClick.AddListener(OnCloseBtnClick);
        Init();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        robBiz = windowBiz as RobBiz;
        // If several entries have id 4, the last one wins. With none, the text keeps whatever it
        // already had.
        for (int i = 0; i < robBiz.robResultModel.GetGainItemBatch._item_set.Count; i++)
        {           
            if (robBiz.robResultModel.GetGainItemBatch._item_set[i]._item_id == 4)
            {
                Txt_Exp.text = robBiz.robResultModel.GetGainItemBatch._item_set[i]._quantity.ToString();
            }          
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        closeBtn.onClick.RemoveAllListeners();
    }

    void Init()
    {       
        // Only one of the got and not-got texts is shown; getText also carries the result
        // description.
        if (robBiz.robResultModel.GetRobSuccess)
        {            
            noGetText.gameObject.SetActive(false);
            getText.gameObject.SetActive(true);            
        }
        else
        {
            noGetText.gameObject.SetActive(true);
            getText.gameObject.SetActive(false);            
        }

        goldText.text = robBiz.robResultModel.GetGoldReward.ToString();
        getText.text = robBiz.robResultModel.GetDesc;
    }

    void OnCloseBtnClick()
    {        
        Singleton<UIWindowController>.Instance.CloseWindow("RobVictoryWin", true);
        
        // With no equipment and no items at all, the flow ends straight away without the popup.
        bool isHaveEquip = robBiz.robResultModel.GetGainItemBatch._equip_set.Count > 0 ? true : false;
        bool ishaveItem = robBiz.robResultModel.GetGainItemBatch._item_set.Count > 0 ? true : false;
        if (isHaveEquip || ishaveItem)
        {
            List<ItemStack> list = new List<ItemStack>();
            // Each equipment entry becomes a stack of 1. For example, two equipment entries plus
            // items id 4 x50 and id 7 x3 give three stacks, because id 4 is skipped below as it is
            // already shown in Txt_Exp.
            for (int i = 0; i < robBiz.robResultModel.GetGainItemBatch._equip_set.Count; i++)
            {
                Item item = new Item(robBiz.robResultModel.GetGainItemBatch._equip_set[i]._item_id);
                ItemStack st = new ItemStack(1, item);
                list.Add(st);
    
            }
            for (int j = 0; j < robBiz.robResultModel.GetGainItemBatch._item_set.Count; j++)
            {               
                if (robBiz.robResultModel.GetGainItemBatch._item_set[j]._item_id == 4)
                {
                    continue;
                }
                Item item = new Item(robBiz.robResultModel.GetGainItemBatch._item_set[j]._item_id);
                ItemStack st = new ItemStack((int)robBiz.robResultModel.GetGainItemBatch._item_set[j]._quantity, item);
                list.Add(st);
            }
            // A result holding only id 4 items leaves the list empty, so the flow also ends here
            // without the popup.
            if (list.Count > 0)
            {
                BattleDrawBiz biz = new BattleDrawBiz(list);
                // The end of the flow is handed to the popup as its CloseEvent instead of running
                // now.
                biz.CloseEvent = CloseBattleDrawWinEvent;
                Singleton<UIWindowController>.Instance.OpenWindow("BattleDrawWin", biz);
            }
            else
            {
                CloseBattleDrawWinEvent();
            }          
        }
        else
        {
            CloseBattleDrawWinEvent();
        }
    }

    /// <summary>
    /// Runs either straight after closing or as the popup's CloseEvent. A failed rob also calls
    /// ChangePlayerOrOpenPlayerWin(false), whereas a replace click passes true.
    /// </summary>
    void CloseBattleDrawWinEvent()
    {
        MsgSender.SendMsg(SendType.RobQuickEnd);
        Singleton<UIWindowController>.Instance.CloseWindow("RobBattleWin", true);
        if (!robBiz.robResultModel.GetRobSuccess)
        {
            robBiz.ChangePlayerOrOpenPlayerWin(false);
        }            
    }

    public bool OnEscapeClick()
    {
        OnCloseBtnClick();
        return true;
    }
}
