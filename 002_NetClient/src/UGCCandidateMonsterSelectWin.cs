/*
 * Lists candidate monster cards for selection and confirms the choice through the window's
 * business object. AddSubscribe takes the UGCCandidateMonsterSelectBiz from windowBiz and draws
 * its cardPool. It reuses a set of UGCMonsterSelectController instances that only grows across
 * opens. Button listeners are attached in OnAfterOpen and all removed in OnPreClose, so each open
 * registers them once. Confirm calls biz.SetCandidateCard before closing, while Close and Escape
 * only close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UGCCandidateMonsterSelectWin : UIBaseWindow, IEscapeClickHandler {
    #region 模块私有
    //--------------------------------------------------------
    //controller
    Button btnSure;
    Button btnClose;

    Transform cardContainer;
    ScrollRect scrollRect;

    /// <summary>
    /// Card controllers kept between opens; LoadController creates them lazily, and each draw shows
    /// or hides them instead of destroying them.
    /// </summary>
    private List<UGCMonsterSelectController> controllerList;

    //data
    UGCCandidateMonsterSelectBiz biz;
    //---------------------------------------------------------
    #endregion

    #region 模块公有
    public UGCCandidateMonsterSelectWin()
        : base() {
    }

    #region UI Override
    protected override void OnInitGUI() {
        base.OnInitGUI();
        cardContainer = transform.Find("Go_Content/Go_ScrollRect/Go_CardList");
        scrollRect = gameObject.GetChildControl<ScrollRect>("Go_Content/Go_ScrollRect");

        btnSure = gameObject.GetChildControl<Button>("Go_Content/Btn_Confirm");
        btnClose = gameObject.GetChildControl<Button>("Go_Content/Btn_Close");
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        // The as cast yields null if the window was opened with another biz type; InitWindowInfo
        // then reads biz.cardPool from it.
        biz = windowBiz as UGCCandidateMonsterSelectBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();

        btnSure.onClick.AddListener(BtnEnSure_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose() {
        btnSure.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }
    #endregion

    //Button OnClick
    private void BtnEnSure_OnClick() {
        //confirm card selection
        biz.SetCandidateCard();
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }


    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    //-----------
    private void InitWindowInfo() {
        DrawCardList(biz.cardPool);
    }

    private void DrawCardList(List<UGCMonster> _cardPool) {
        int cardCount = _cardPool != null ? _cardPool.Count : 0;
        LoadController(cardCount, cardContainer);

        for (int i = 0; i < controllerList.Count; i++) {
            // When _cardPool is null, cardCount is 0 and no controllers are created on first open,
            // so the loop body is skipped; a null pool after earlier opens hides every controller.
            if (i < cardCount) {
                controllerList[i].gameObject.SetActive(true);
                // Each visible controller receives its card and the same biz instance that the
                // confirm button later acts on.
                controllerList[i].Init(_cardPool[i], biz);
            }
            else {
                // Surplus controllers left from a larger earlier pool are hidden; e.g. 5
                // controllers with 3 cards leaves indices 3 and 4 inactive.
                controllerList[i].gameObject.SetActive(false);
            }
        }
        // Keeps the horizontal position and sets vertical to 1, the top of a Unity ScrollRect, so
        // each draw starts at the first row.
        scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, 1);
    }

    private void LoadController(int _count, Transform _parent) {
        controllerList = controllerList ?? new List<UGCMonsterSelectController>();

        // Only the shortfall is instantiated: with 3 existing controllers and 5 cards, 2 are
        // created; a zero or negative difference creates none.
        int controllerCount = _count - controllerList.Count;
        if (controllerCount > 0) {
            GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCMonsterSelectController", false, true);
            GameObject controller = null;
            for (int i = 0; i < controllerCount; i++) {
                controller = Instantiate(prefab);
                // Parents each copy under the container with zero position, identity rotation and
                // unit scale.
                controller.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                controllerList.Add(controller.GetComponent<UGCMonsterSelectController>());
            }
        }
    }
    #endregion

    #region IEscape Process
    /// <summary>
    /// Returns true when the escape press was used to close an opened window, and false in any
    /// other state.
    /// </summary>
    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }
    #endregion
}
