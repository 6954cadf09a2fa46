/*
 * Lets the player pick one of up to three map chests to post as a guild help request. On setup the
 * window takes the help biz from its window data, fills the chest module from the map interface,
 * and shows a Post button only for chests whose index is 1, 2 or 3. A click on an unlocked chest
 * sends the request with that slot number and the chest ID. A successful reply shows a tip,
 * refreshes the biz's help and request lists, and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//宝箱支援选择
public class GuildMutualHelpChestSelectWin : UIBaseWindow
{
    private Button btnBack;

    private GuildMutualHelpBiz Biz;

    private UGCChestModulCtr uGCChestModulCtr;
    private Button ChestButton0;
    private Button ChestButton1;
    private Button ChestButton2;
    private UGCChestControl box0;
    private UGCChestControl box1;
    private UGCChestControl box2;

    private IUGCMapInterface ugcMapInterface;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        uGCChestModulCtr = UGUITool.GetChildControl<UGCChestModulCtr>(gameObject, "Go_GuildMutualHelpChestSelect/Go_UGCChest");
        ChestButton0 = UGUITool.GetChildControl<Button>(uGCChestModulCtr.gameObject, "Go_UGCChest0/Btn_Post");
        ChestButton1 = UGUITool.GetChildControl<Button>(uGCChestModulCtr.gameObject, "Go_UGCChest1/Btn_Post");
        ChestButton2 = UGUITool.GetChildControl<Button>(uGCChestModulCtr.gameObject, "Go_UGCChest2/Btn_Post");

    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Listeners are removed on close and added again in OnAfterOpen, so reopening does not
        // stack duplicate handlers.
        btnBack.onClick.RemoveAllListeners();
        ChestButton0.onClick.RemoveAllListeners();
        ChestButton1.onClick.RemoveAllListeners();
        ChestButton2.onClick.RemoveAllListeners();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(btnBackOnClick);
        ChestButton0.onClick.AddListener(ChestButton0OnClick);
        ChestButton1.onClick.AddListener(ChestButton1OnClick);
        ChestButton2.onClick.AddListener(ChestButton2OnClick);

    }

    /// <summary>
    /// Only a success is handled here; on failure the window stays open and this method shows no
    /// message.
    /// </summary>
    void GuildRequestUgcBoxHelpCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildMutualHelpChestPublishSuccess"), 200f, 1f);
            Biz.RefreshChestHelpListFun();
            Biz.RefreshRequestChestFun();
            btnBackOnClick();
        }
    }

    private void ChestButton0OnClick()
    {
        if (box0 !=null)
        {
            // A chest in state Closs only shows the locked tip, and no request is sent.
            if (box0.state.Value== UGCChestState.Closs)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ChestLocked"), 200f, 1f);
                return;
            }
            // Button 0 sends slot 1, matching the index that InitInfo mapped to box0.
            Biz.GuildRequestUgcBoxHelp(1, box0.ChestData.ID, GuildRequestUgcBoxHelpCallBack);
        }
    }
    private void ChestButton1OnClick()
    {
        if (box1 != null)
        {
            if (box1.state.Value == UGCChestState.Closs)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ChestLocked"), 200f, 1f);
                return;
            }
            Biz.GuildRequestUgcBoxHelp(2, box1.ChestData.ID, GuildRequestUgcBoxHelpCallBack);
        }
    }
    private void ChestButton2OnClick()
    {
        if (box2 != null)
        {
            if (box2.state.Value == UGCChestState.Closs)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("ChestLocked"), 200f, 1f);
                return;
            }
            Biz.GuildRequestUgcBoxHelp(3, box2.ChestData.ID, GuildRequestUgcBoxHelpCallBack);
        }
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as GuildMutualHelpBiz;

        InitInfo();
    }

    private void InitInfo()
    {
        ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        uGCChestModulCtr.Init(ugcMapInterface.GetUGCChestList());

        // All three buttons start hidden, so only slots present in the chest list become
        // clickable.
        ChestButton0.gameObject.SetActive(false);
        ChestButton1.gameObject.SetActive(false);
        ChestButton2.gameObject.SetActive(false);

        for (int i = 0; i < ugcMapInterface.GetUGCChestList().Count; i++)
        {
            // Chest index 1, 2 and 3 map to box0, box1 and box2; any other index gets no button
            // and cannot be posted.
            switch (ugcMapInterface.GetUGCChestList()[i].index)
            {
                case 1:
                    box0 = ugcMapInterface.GetUGCChestList()[i];
                    ChestButton0.gameObject.SetActive(true);
                    break;
                case 2:
                    box1 = ugcMapInterface.GetUGCChestList()[i];
                    ChestButton1.gameObject.SetActive(true);
                    break;
                case 3:
                    box2 = ugcMapInterface.GetUGCChestList()[i];
                    ChestButton2.gameObject.SetActive(true);
                    break;
            }
        }
    }

    private void btnBackOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpChestSelectWin", true);
    }
}
