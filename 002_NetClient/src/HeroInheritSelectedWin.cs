/*
 * Lists candidate heroes for inheritance in a scroll view and offers a close button. The list is
 * filled when the biz is attached, from the biz's candidate list together with its HeroInheritBiz.
 * The close listener is added on open and the button's listeners are cleared before close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HeroInheritSelectedWin -- Selection window of Hero Inheritance
/// </summary>
public class HeroInheritSelectedWin : UIBaseWindow {
    // Views
    private HeroInheritSelectScrollRect scrollRect;
    private Button btnClose;

    // base
    private HeroInheritSelectedBiz biz;

    #region Override Window Logic
    protected override void OnInitGUI() {
        base.OnInitGUI();

        scrollRect = this.GetChildControl<HeroInheritSelectScrollRect>("Go_HeroInheritSelected/Go_ScrollRect");
        btnClose = this.GetChildControl<Button>("Go_HeroInheritSelected/Btn_Close");
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();

        biz = windowBiz as HeroInheritSelectedBiz;

        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose() {
        // Clears the button's runtime listeners so a later open adds its handler only once.
        btnClose.onClick.RemoveAllListeners();

        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }
    #endregion

    /// <summary>
    /// Click to close this window
    /// </summary>
    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    /// <summary>
    /// Refresh window info
    /// </summary>
    private void InitWindowInfo() {
        // Runs only from AddSubscribe, so the list reflects the candidates as they were when the
        // biz was attached.
        scrollRect.RefreshContent(biz.heroInheritBiz, biz.candidateList);
    }
}
