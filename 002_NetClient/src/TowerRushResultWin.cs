/*
 * Shows the results of a tower rush. When subscriptions are set up, the window hands its TowerBiz
 * to a scroll view, which fills the list and starts playing the results. The confirm button skips
 * to the end of that display first, and closes the window on a later press. Two structs keep
 * handles to the parts of a reward panel and a tip panel.
 */
using UnityEngine.UI;

public class TowerRushResultWin : UIBaseWindow
{
    //按钮
    private Button btnConfirm;

    //附加属性
    private TowerRushResultScrollView towerRushResultScrollView;
    private TowerBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_TowerRushResult/Btn_Confirm");

        towerRushResultScrollView = UGUITool.GetChildControl<TowerRushResultScrollView>(gameObject, "Go_TowerRushResult/Go_RushResult/Go_ScrollList");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // The listener is added on open and removed in OnPreClose, so reopening the window does
        // not stack handlers.
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // If windowBiz is not a TowerBiz, the "as" cast leaves biz null.
        biz = windowBiz as TowerBiz;

        // The scroll view needs the biz before it can refresh its list and start the display.
        towerRushResultScrollView.InitInfo(biz);
        towerRushResultScrollView.RefreshList();
        towerRushResultScrollView.StartDisplayResults();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnConfirm.onClick.RemoveAllListeners();
    }
   

    private void BtnConfirm_OnClick()
    {
        // A press during the display jumps to index Count, past the last entry, so the window
        // closes only after displayResultEnd is true.
        if (!towerRushResultScrollView.displayResultEnd)
        {
            towerRushResultScrollView.Goto(biz.TowerResulInfoList.Count);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TowerRushResultWin", true);
        }
    }
    
}

public struct Go_TowerReward
{
    public UnityEngine.GameObject goReward;
    public UnityEngine.UI.Image imgstarlight; 
    public ItemSlotCtrl[] goRewardItemList;
    public UnityEngine.UI.Text txtNotReceived;
    public Go_TowerReward(UnityEngine.GameObject _goReward)
    {
        goReward = _goReward;
        imgstarlight = UGUITool.GetChildControl<UnityEngine.UI.Image>(goReward, "Img_star/Img_star_light");
        txtNotReceived = UGUITool.GetChildControl<UnityEngine.UI.Text>(goReward, "Txt_NotReceived"); 
        goRewardItemList = new ItemSlotCtrl[3];
        for (int i = 0; i < goRewardItemList.Length; i++)
        {
            // This finds the children Go_Reward0, Go_Reward1 and Go_Reward2.
            goRewardItemList[i] = UGUITool.GetChildControl<ItemSlotCtrl>(goReward, "Go_Reward" + i);
        }
        
    }
}

public struct Go_TowerTip
{
    public UnityEngine.GameObject gotip;
    public UnityEngine.UI.Image imgstarlight;
    public UnityEngine.UI.Text txttip;
    public Go_TowerTip(UnityEngine.GameObject _gotip)
    {
        gotip = _gotip;
        imgstarlight = UGUITool.GetChildControl<UnityEngine.UI.Image>(gotip, "Img_star/Img_star_light");
        txttip = UGUITool.GetChildControl<UnityEngine.UI.Text>(gotip, "Txt_tip");
    }
}
