/*
 * Shows the results of opening guild gift boxes. The window reads a result list from its biz,
 * prints how many results there are, and fills a recycling scroll list with one award entry per
 * result. Award items already under the scroll content are filled directly at setup. The scroll
 * list calls back into the same per-row method to bind whichever result index a row is showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildChestOpenResultWin : UIBaseWindow, IEscapeClickHandler {

    private Button btnClose;
    private Text txtGiftNum;
    private SimpleInfiniteScrollRect scrollRect;

    private GuildGiftAwardInfiniteItem[] awardInfiniteItems;

    private GuildChestOpenResultBiz biz;

    protected override void OnInitGUI() {
        base.OnInitGUI();
        btnClose = this.GetChildControl<Button>("Go_GuildReward/Btn_Confirm");
        txtGiftNum = this.GetChildControl<Text>("Go_GuildReward/Go_ChestNum/Tex_Num");
        scrollRect = this.GetChildControl<SimpleInfiniteScrollRect>("Go_GuildReward/Go_Scroll");
        // Without the includeInactive flag, only award items that are active at this moment are
        // collected, so the pool is whatever the prefab has enabled.
        awardInfiniteItems = scrollRect.content.GetComponentsInChildren<GuildGiftAwardInfiniteItem>();
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();
        biz = windowBiz as GuildChestOpenResultBiz;
        InitWindow();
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

    /// <summary>
    /// Returns true to mark the escape press as handled, but only while the window is fully opened;
    /// otherwise it returns false and lets the press pass on.
    /// </summary>
    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    private void InitWindow() {
        txtGiftNum.text = biz.results.Count.ToString();
        scrollRect.Init(biz.results.Count, ShowOneGiftResult, ShowOneGiftResult);
        // With, say, five pooled items and three results, items 0 to 2 show results 0 to 2, and
        // items 3 and 4 are hidden.
        for (int i = 0; i < awardInfiniteItems.Length; i++) {
            if (i < biz.results.Count) {
                awardInfiniteItems[i].gameObject.SetActive(true);
                awardInfiniteItems[i].DisplayAward(biz.results[i]);
            } else {
                awardInfiniteItems[i].gameObject.SetActive(false);
            }
        }
    }

    private void ShowOneGiftResult(int _index, RectTransform _rectTransform) {
        _rectTransform.GetComponent<GuildGiftAwardInfiniteItem>().DisplayAward(biz.results[_index]);
    }
}
