/*
 * Hosts the quick-entry screen. It loads every RefquickEnter entry once, sorted by ascending
 * order, and binds them to a fixed pool of 16 row controls each time it subscribes. The biz object
 * carrying the server challenge data must be assigned before the rows are initialised, because
 * each row reads win.biz during Init. Rows call back into SetReward and SetSelect when clicked,
 * and the window fills the description and up to six reward slots for the chosen entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ShortCutWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnBack;
    /// <summary>
    /// Fixed pool of reward slots; rewards beyond the sixth are not shown.
    /// </summary>
    private ItemSlotCtrl[] itemSlotArray=new ItemSlotCtrl[6];
    private Text txtDes;
    private GameObject goReward;
    /// <summary>
    /// Fixed pool of rows; config entries beyond the sixteenth get no row.
    /// </summary>
    private ShortCutItemCtrl[] shortCutItemArray = new ShortCutItemCtrl[16];
    private List<RefquickEnter> quickEnterDataList;
    private ScrollRect Go_ScrollRect;

    public ShortCutWinBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        txtDes = UGUITool.GetChildControl<Text>(gameObject, "Go_QuestShortCut/Txt_Des");
        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            itemSlotArray[i] = transform.Find(string.Format("Go_QuestShortCut/Go_Reward/Go_Item{0}", i)).GetComponent<ItemSlotCtrl>();
        }
        for (int i = 0; i < shortCutItemArray.Length; i++)
        {
            shortCutItemArray[i] = transform.Find(string.Format("Go_QuestShortCut/Go_Mask/Go_List/Go_ShortcutItem{0}",i)).GetComponent<ShortCutItemCtrl>();

        }
        goReward = transform.Find("Go_QuestShortCut/Go_Reward").gameObject;
        Go_ScrollRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_QuestShortCut/Go_Mask");
        quickEnterDataList = RefquickEnter.GetAllRefquickEnter();
        // Ascending by order; rows are filled in this order and the first one is selected by
        // default.
        quickEnterDataList.Sort((a, b) => a.order.CompareTo(b.order));
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        
        goReward.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Added on open and removed in OnPreClose, so reopening does not stack handlers.
        btnBack.onClick.AddListener(onBtnBackClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
        // Every row, hidden ones included, is uninitialised so none keeps running Update after
        // close.
        for (int i = 0; i < shortCutItemArray.Length; i++)
        {
            shortCutItemArray[i].UnInit();
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz is assigned before the loop because ShortCutItemCtrl.Init reads
        // win.biz._challenge_info.
        biz = windowBiz as ShortCutWinBiz;
      
        for (int i = 0; i < shortCutItemArray.Length; i++)
        {
            if (i < quickEnterDataList.Count)
            {
                shortCutItemArray[i].gameObject.SetActive(true);
                shortCutItemArray[i].Init(quickEnterDataList[i],this);
            }
            else
            {
                shortCutItemArray[i].gameObject.SetActive(false);
            }
           
        }
        // Selecting and showing the first sorted entry means the reward panel is filled as soon as
        // a non-empty list opens.
        if (quickEnterDataList.Count > 0)
        {
            SetSelect(quickEnterDataList[0].id);
            SetReward(quickEnterDataList[0]);
        }

        // 1 is the top of a vertical ScrollRect, so the list starts scrolled to its first row.
        Go_ScrollRect.verticalNormalizedPosition=1;
    }

    #region 接口

    public bool OnEscapeClick()
    {
        // Returns true, meaning handled, only when the window is open, after running the back
        // action.
        if (windowState == WindowState.Opened)
        {
            onBtnBackClick();
            return true;
        }
        return false;
    }

    #endregion 
    private void onBtnBackClick()
    {
        // Closes this window and brings back MainWin and ResourceWin.
        Singleton<UIWindowController>.Instance.CloseWindow("ShortCutWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
    }

    public void SetReward(RefquickEnter _refdata)
    {
        // The description comes from the RefFunctionOpen record with the same id as the
        // quick-enter entry.
        RefFunctionOpen functionData = RefFunctionOpen.GetRefData(_refdata.id);
        txtDes.text = GameMessage.GetLang(functionData.Description);
        goReward.SetActive(true);
        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            if (i < _refdata.rewards.Count)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                itemSlotArray[i].Init(_refdata.rewards[i]);
            }
            else
            {
                itemSlotArray[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lets each bound row choose its background against the selected id.
    /// </summary>
    public void SetSelect(int _id)
    {
        for (int i = 0; i < quickEnterDataList.Count && i < shortCutItemArray.Length; i++)
        {
            // Iterates only the config entries that have a row.
            shortCutItemArray[i].SetUnCheck(_id);
        }
    }

}
