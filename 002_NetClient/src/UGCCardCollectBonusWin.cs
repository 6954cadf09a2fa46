/*
 * Shows the card collection bonus list for a UGCCardListBiz, which UGCCardListWin passes when its
 * collect-earnings button opens this window. AddSubscribe hands the biz to the custom scroll rect
 * to build its rows. The only interaction is closing, by button or by Escape while opened.
 */
using UnityEngine.UI;

 public class UGCCardCollectBonusWin : UIBaseWindow, IEscapeClickHandler {
    #region 模块私有
    //--------------------------------------------------------
    //Controller
    private Button btnClose;

    //单项奖励
    UGCCardCollectBonusScrollRect scrollRect;

    //数据
    UGCCardListBiz biz;
    //---------------------------------------------------------
    #endregion

    #region 模块公有
    public UGCCardCollectBonusWin()
        : base() {
    }

    #region UI Override
    protected override void OnInitGUI() {
        base.OnInitGUI();
        btnClose = gameObject.GetChildControl<Button>("Go_Content/Btn_Close");
        scrollRect = gameObject.GetChildControl<UGCCardCollectBonusScrollRect>("Go_Content/Go_ScrollRect");
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        biz = windowBiz as UGCCardListBiz;

        // The content is rebuilt from the biz each time AddSubscribe runs, so the list reflects
        // the data at that moment.
        scrollRect.RefreshContent(biz);
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose() {
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    #endregion


    //Button OnClick
    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    #endregion

    #region IEscape Process

    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            // Escape reuses the close button handler, so both paths close the window the same way.
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    #endregion
}
