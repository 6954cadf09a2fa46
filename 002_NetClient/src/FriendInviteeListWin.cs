/*
 * Shows the invitee list in a recycling scroll view. On open, InitPanel fills the pooled child
 * items under Go_Layout from the biz's friendInviteeInfoList, hides the spare items and gives the
 * total count to SimpleInfiniteScrollRect. The scroll rect's two callbacks then rebind the item it
 * passes to a new list index. The list is read as it stands when the window opens; nothing here
 * fetches or refreshes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInviteeListWin : UIBaseWindow,IEscapeClickHandler
{
    #region Hierarchy
    private Button btnExit;
    private GameObject listView;
    private SimpleInfiniteScrollRect scrollrect;
    #endregion

    private FriendInviteeListBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnExit = UGUITool.GetChildControl<Button>(gameObject, "Go_FriendInviteeList/Btn_Close");
        var go = transform.Find("Go_FriendInviteeList/Go_FriendList/Go_Mask").gameObject;
        listView = go.transform.Find("Go_Layout").gameObject;
        scrollrect = go.GetComponent<SimpleInfiniteScrollRect>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnExit.onClick.AddListener(OnBtnExitClick);

        InitPanel();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as FriendInviteeListBiz;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnExit.onClick.RemoveAllListeners();
    }

    //==========================inviteeList=======================
    private void InitPanel()
    {
        // Example: 3 invitees and 5 pooled children show children 0–2 bound to indices 0–2 and
        // hide children 3–4. With more invitees than children, the later indices are bound through
        // the scroll callbacks.
        int listCount = biz.friendInviteeInfoList.Count;
        for (int i = 0; i < listView.transform.childCount; i++)
        {
            GameObject item = listView.transform.GetChild(i).gameObject;
            // AddMissingComponent reuses an existing controller, so reopening the window does not
            // add a second one to an item.
            var ctrl = UGUITool.AddMissingComponent<FriendInviteeItemCtrl>(item);

            if (i >= listCount)
            {
                item.SetActive(false);
                continue;
            }
            else
            {
                item.SetActive(true);
                ctrl.InitCtrl(biz, i);
            }
        }
        scrollrect.Init(listCount, CrossBottomCallBack, CrossTopCallBack);
    }
    /// <summary>
    /// Both callbacks bind the given RectTransform's item to the given index in exactly the same
    /// way.
    /// </summary>
    private void CrossBottomCallBack(int _index, RectTransform _rectTransform)
    {
        var itemCtrl = UGUITool.AddMissingComponent<FriendInviteeItemCtrl>(_rectTransform);
        itemCtrl.InitCtrl(biz, _index);
    }
    private void CrossTopCallBack(int _index, RectTransform _rectTransform)
    {
        var itemCtrl = UGUITool.AddMissingComponent<FriendInviteeItemCtrl>(_rectTransform);
        itemCtrl.InitCtrl(biz, _index);
    }

    private void OnBtnExitClick()
    {
        UIWindowController.Instance.CloseWindow(GetType().Name, true);
    }

    public bool OnEscapeClick()
    {
        OnBtnExitClick();
        return true;
    }
}
