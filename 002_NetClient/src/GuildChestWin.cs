/*
 * Drives the guild chest screen. It shows the guild chest's level and experience, the gift box
 * being filled and its shard progress, the number of gifts held, and a recycling list of those
 * gifts. Data comes from a biz whose two update events redraw the header and the list; both are
 * hooked when the window opens and unhooked when it closes. The open-all button first asks the biz
 * whether opening is allowed. If so, it runs a coroutine that blocks UI input, plays effects on
 * visible gift icons, waits, sends the open-all request and restores input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildChestWin : UIBaseWindow, IEscapeClickHandler {

    private Button btnClose;

    private Slider sldChestUpgradeProgress;

    private Text txtChestLevel;

    private Text txtChestUpgradeProgress;

    private Slider sldChestOpenProgress;

    private Text txtOpeningChestProgress;

    private Text txtOpeningChestLevel;

    private Text txtOpeningChestName;

    private Image imgOpeningChest;

    private Text txtChestCount;

    private Button btnOpenOneKey;

    private SimpleInfiniteScrollRect scrollRect;

    private GuildGiftInfiniteItem[] guildGiftInfiniteItemSet;

    private GuildChestBiz biz;

    protected override void OnInitGUI() {
        base.OnInitGUI();
        btnClose = this.GetChildControl<Button>("Go_Content/Btn_Close");
        sldChestUpgradeProgress = this.GetChildControl<Slider>("Go_Content/Go_Top/Sld_exp");
        txtChestUpgradeProgress = this.GetChildControl<Text>("Go_Content/Go_Top/Sld_exp/Tex_Exp");
        txtChestLevel = this.GetChildControl<Text>("Go_Content/Go_Top/Go_BaseInfo/Tex_Lv");
        sldChestOpenProgress = this.GetChildControl<Slider>("Go_Content/Go_SpecialGift/Sld_exp");
        txtOpeningChestProgress = this.GetChildControl<Text>("Go_Content/Go_SpecialGift/Sld_exp/Tex_Exp");
        txtOpeningChestLevel = this.GetChildControl<Text>("Go_Content/Go_SpecialGift/Go_BaseInfo/Tex_Lv");
        txtOpeningChestName = this.GetChildControl<Text>("Go_Content/Go_SpecialGift/Go_BaseInfo/Tex_Name");
        imgOpeningChest = this.GetChildControl<Image>("Go_Content/Go_SpecialGift/Img_Icon");
        txtChestCount = this.GetChildControl<Text>("Go_Content/Go_Bottom/Go_MyChestInfo/Txt_Values");
        btnOpenOneKey = this.GetChildControl<Button>("Go_Content/Go_Bottom/Btn_Open");
        scrollRect = this.GetChildControl<SimpleInfiniteScrollRect>("Go_Content/Go_Dialog/Go_Scroll");
        // Passing true also collects inactive pooled items, so items hidden by an earlier refresh
        // stay in the pool and can be shown again.
        guildGiftInfiniteItemSet = scrollRect.content.GetComponentsInChildren<GuildGiftInfiniteItem>(true);
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();
        biz = windowBiz as GuildChestBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnOpenOneKey.onClick.AddListener(BtnOnekeyOpen_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        biz.chestInfoUpdateEvent += RefreshChestBaseInfo;
        biz.giftsUpdateEvent += RefreshChestList;
    }

    protected override void OnPreClose() {
        btnOpenOneKey.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        biz.chestInfoUpdateEvent -= RefreshChestBaseInfo;
        biz.giftsUpdateEvent -= RefreshChestList;
        // The coroutine was started by name, so it has to be stopped with the same string. Input
        // is then re-enabled, because a coroutine cut off during its wait never reaches its own
        // re-enable step.
        StopCoroutine("Co_OpenAllGiftPerform");
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
        for (int i = 0; i < guildGiftInfiniteItemSet.Length; i++) {
            guildGiftInfiniteItemSet[i].Dispose();
        }
        base.OnPreClose();
        biz.CloseCallback();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    private void BtnOnekeyOpen_OnClick() {
        int reasonCode = 0;
        // When it fails, reasonCode holds the reason; only code 1 is handled, and it only logs.
        if (biz.TestOpenAllGift(out reasonCode)) {
            StartCoroutine("Co_OpenAllGiftPerform");
        } else {
            switch (reasonCode) {
                case 1:
                    CatDebugger.Log("没有任何可以领取的宝箱！");
                    break;
            }
        }
    }

    private void BtnClose_OnClick() {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildChestWin");
    }

    private void OpenAllChestCallBack(bool _ok) {
        if (_ok) {
        }
    }

    private void InitWindowInfo() {
        RefreshChestBaseInfo();
        RefreshChestList();
    }

    // Refresh chest base info: Level and grow.
    private void RefreshChestBaseInfo() {
        // Guild chest.
        GuildChest vGuildChest = biz.guildChest;
        // A zero requirement shows a full bar instead of dividing by zero. Otherwise, for example,
        // 30 of 120 experience gives 0.25, and Clamp01 caps overflow such as 150 of 120 at 1.
        sldChestUpgradeProgress.value = Mathf.Clamp01(vGuildChest.expNeed == 0 ? 1 : (float)vGuildChest.exp / vGuildChest.expNeed);
        txtChestLevel.text = GameMessage.GetLang("LvKey") + vGuildChest.level;
        txtChestUpgradeProgress.text = vGuildChest.exp + "/" + vGuildChest.expNeed;
        // Opening chest.
        GuildGiftBox vCurrentGiftBox = biz.giftBox;
        // The static chest data, looked up by the box id, supplies the name key and the icon.
        RefGuildChest vRefGuildChest = RefGuildChest.GetRefData(vCurrentGiftBox.id);
        sldChestOpenProgress.value = Mathf.Clamp01(vCurrentGiftBox.shardNeed == 0 ? 1 : (float)vCurrentGiftBox.shard / vCurrentGiftBox.shardNeed);
        txtOpeningChestProgress.text = vCurrentGiftBox.shard + "/" + vCurrentGiftBox.shardNeed;
        // The opening box's level label reuses the guild chest level, not a value from the box.
        txtOpeningChestLevel.text = GameMessage.GetLang("LvKey") + vGuildChest.level;
        txtOpeningChestName.text = GameMessage.GetLang(vRefGuildChest.languageKey);
        RefIcon.SetSprite(imgOpeningChest, vRefGuildChest.icon);
        // The number of gifts this guild has.
        txtChestCount.text = biz.guildGiftCount.ToString();
    }

    // Refresh scroll rect.
    private void RefreshChestList() {
        // The scroll list is sized from guildGiftCount, while the pre-filled items below are gated
        // by giftList.Count. ShowOneGift is passed for both callbacks and binds the gift at the
        // requested index.
        scrollRect.Init(biz.guildGiftCount, ShowOneGift, ShowOneGift);
        for (int i = 0; i < guildGiftInfiniteItemSet.Length; i++) {
            if(i < biz.giftList.Count) {
                guildGiftInfiniteItemSet[i].gameObject.SetActive(true);
                guildGiftInfiniteItemSet[i].Init(biz.giftList[i], biz);
            } else {
                guildGiftInfiniteItemSet[i].gameObject.SetActive(false);
            }
        }
    }

    private void ShowOneGift(int _index, RectTransform _rectTransform) {
        GuildGiftInfiniteItem vGuildGiftInfiniteItem = _rectTransform.GetComponent<GuildGiftInfiniteItem>();
        vGuildGiftInfiniteItem.Init(biz.giftList[_index], biz);
    }

    private IEnumerator Co_OpenAllGiftPerform() {
        // Input stays shut off for the whole effect, wait and request, so the list can't be
        // touched and the button can't be pressed again mid-run.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpEventSystem();
        for (int i = 0; i < guildGiftInfiniteItemSet.Length; i++) {
            GuildGiftInfiniteItem vGuildGiftInfiniteItem = guildGiftInfiniteItemSet[i];
            // Only active items whose icon rectangle lies within the scroll view's rectangle play
            // the open effect, so rows scrolled out of view stay still.
            if (vGuildGiftInfiniteItem.gameObject.activeInHierarchy) {
                bool vIsIn = UGUITool.RectTransformContainRectTransform(scrollRect.transform as RectTransform,
                    vGuildGiftInfiniteItem.icon.transform as RectTransform);
                if (vIsIn) {
                    vGuildGiftInfiniteItem.effectTrigger.PlayEffect();
                }
            }
        }
        yield return new WaitForSeconds(1f);
        // 这里需要等一秒钟播放一个宝箱打开的动画.
        biz.RequestOpenAllGift(OpenAllChestCallBack);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
    }

    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
