/*
 * Confirms an action that costs items: ShowMessageBox sets the text, shows each button only if it
 * has a callback, and fills cost panels with item icons and required amounts. On ensure, holdings
 * are checked against every listed cost; a shortfall reports the first lacking item through
 * ItemManager and drops the ensure callback, and the window closes in every case. Escape just
 * closes the window without running either callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


public class CostConfirmCancelWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnEnsure;
    private Button btnCancel;

    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;
    private CostPanel[] costPanel;

    private Action ensureEvent;
    private Action cancelEvent;
    private List<int> costIdList;
    private List<int> costNumList;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");

        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");

        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Content");

        GameObject go = transform.Find("Go_MessageBox/Go_CostList").gameObject;
        // One CostPanel is created per child of Go_CostList and bound once here, so DrawCost can
        // show at most this many costs.
        costPanel = new CostPanel[go.transform.childCount];
        for (int i = 0; i < costPanel.Length; i++)
        {
            costPanel[i] = new CostPanel();
            costPanel[i].BindController(go.transform.GetChild(i).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(OnBtnEnsure_OnClick);
        btnCancel.onClick.AddListener(OnBtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnEnsure.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 显示消息提示框
    /// </summary>
    /// <param name="_content">内容</param>
    /// <param name="_cancelEvent">取消按钮回调</param>
    /// <param name="_ensureEvent">确认按钮回调</param>
    public void ShowMessageBox(string _content, Action _cancelEvent, Action _ensureEvent, List<int> _costIdlist, List<int> _costNumList)
    {
        // With no callbacks at all there is nothing to answer, so the window closes at once.
        if (_ensureEvent == null && _cancelEvent == null)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return;
        }

        txtContent.text = _content;
        btnEnsure.gameObject.SetActive(_ensureEvent != null);
        ensureEvent = _ensureEvent;
        btnCancel.gameObject.SetActive(_cancelEvent != null);
        cancelEvent = _cancelEvent;
        // The lists are kept by reference and read again on ensure, so later changes made by the
        // caller affect the check.
        costIdList = _costIdlist;
        costNumList = _costNumList;
        DrawCost(costIdList, costNumList);
    }

    private void OnBtnEnsure_OnClick()
    {
        if (costIdList != null && costNumList != null)
        {
            // Only up to the shorter list length is checked. For example, with two items needing 5
            // and 3 and 10 and 2 held, the second fails, ProcessItemLack gets its id and
            // ensureEvent is cleared.
            int tmpCount = Mathf.Min(costIdList.Count, costNumList.Count);
            int curNum = 0;
            for (int i = 0; i < tmpCount; i++)
            {
                curNum = Singleton<ItemManager>.Instance.GetItemNum(costIdList[i]);
                if (curNum < costNumList[i])
                {
                    Singleton<ItemManager>.Instance.ProcessItemLack(costIdList[i]);
                    ensureEvent = null; //强制设为null，当材料不足时关闭该窗口
                    break;
                }
            }
        }

        if (ensureEvent != null)
        {
            ensureEvent();
        }

        // The sound plays even when the callback was skipped, unlike the cancel button, which
        // plays it only when it has a callback.
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_generic");

        //强制关闭该弹框
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();

            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_generic");
        }
        
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    private void DrawCost(List<int> _costIdList, List<int> _costNumList)
    {
        int costIdCount = _costIdList != null ? _costIdList.Count : 0;
        int costNumCount = _costNumList != null ? _costNumList.Count : 0;
        // With 3 panels, 2 ids and 4 amounts, costCount is 2: panels 0 and 1 show costs and panel
        // 2 is hidden. A null list counts as 0, which hides every panel.
        int costCount = Mathf.Min(costPanel.Length, costIdCount, costNumCount);
        for (int i = 0; i < costPanel.Length; i++)
        {
            if (i < costCount)
            {
                costPanel[i].SetActive(true);
                costPanel[i].DrawCostInfo(_costIdList[i], _costNumList[i]);
            }
            else
            { 
                costPanel[i].SetActive(false);
            }
        }
    }

    #region 消费面板
    /// <summary>
    /// View for one cost slot; BindController must run before SetActive or DrawCostInfo.
    /// </summary>
    public class CostPanel
    {
        private GameObject parent;

        private Image imgIcon;
        private Text txtNum;
        

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            imgIcon = parent.GetChildControl<Image>("Img_ItemIcon");
            txtNum = parent.GetChildControl<Text>("Txt_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawCostInfo(int _id, int _num)
        {
            RefUniformItem itemRef = RefUniformItem.GetRefdata(_id);

            RefIcon.SetSprite(imgIcon, itemRef.Icon);
            txtNum.text = _num.ToString();

            int curNum = Singleton<ItemManager>.Instance.GetItemNum(_id);
            // White when enough is held and red when short, using the same count from ItemManager
            // that the ensure check uses.
            txtNum.color = curNum >= _num ? Constant.CatColorWhite : Constant.CatColorRed;
        }
    }
    #endregion

    public bool OnEscapeClick()
    {
        // Escape only closes while Opened; no callback runs, so both the cost check and
        // ensureEvent are skipped.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
}
