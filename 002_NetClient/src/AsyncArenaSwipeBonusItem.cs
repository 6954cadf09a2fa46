/*
 * Shows one round of an arena sweep (mop-up) result: its order number, a win or fail marker, and
 * up to two normal bonus items, each drawn as an icon and a count. InitWnd stores the round data
 * and draws it. Awake finds the widgets, creates exactly two bonus slots and draws as well if data
 * is already present. Slots beyond the number of bonuses are hidden, and the special bonus block
 * is always hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AsyncArenaSwipeBonusItem : MonoBehaviour {
    #region UI
    private Text mTxtSwipeOrder;
    private GameObject mGoWin;
    private GameObject mGoFail;
    private GameObject mGoBonus;
    /// <summary>
    /// Parallel lists: the icon and count text at the same index form one bonus slot.
    /// </summary>
    private List<Image> mImgBonusIcon = new List<Image>();
    private List<Text> mTxtBonusNum = new List<Text>();
    private GameObject mGoSpecialBonusRoot;
    private Image mImgSpecialItem;
    private Text mTxtSpecialItemNum;
    #endregion

    #region 数据
    /// <summary>
    /// Null until InitWnd; ShowInfo uses it without a check.
    /// </summary>
    private SwipeData mBindingSwipeData;
    #endregion

    #region 外部接口
    public void InitWnd(SwipeData swipeData) {
        mBindingSwipeData = swipeData;
        ShowInfo();
    }
    #endregion

    #region UnityCallBack
    private void Awake() {

        #region UI
        GameObject swipeItem = transform.Find("Go_SwipeItemRoot").gameObject;
        mTxtSwipeOrder = UGUITool.GetChildControl<Text>(swipeItem, "Img_SwipeOrder/Txt_SwipeOrder");
        mGoWin = swipeItem.transform.Find("Img_SwipeWin").gameObject;
        mGoFail = swipeItem.transform.Find("Img_SwipeFail").gameObject;
        mGoBonus = transform.Find("Go_Bonus").gameObject;
        // Slot names are 1-based, so i = 0 looks up Img_Bonus1Icon and Txt_Bonus1Num.
        for (int i = 0; i < 2; ++i) {
            mImgBonusIcon.Add(UGUITool.GetChildControl<Image>(mGoBonus, string.Format("Img_Bonus{0}Icon", i + 1)));
            mTxtBonusNum.Add(UGUITool.GetChildControl<Text>(mGoBonus, string.Format("Txt_Bonus{0}Num", i + 1)));
        }
        mGoSpecialBonusRoot = transform.Find("Go_SpecialBonusRoot").gameObject;
        mImgSpecialItem = UGUITool.GetChildControl<Image>(mGoSpecialBonusRoot, "Img_ItemIcon");
        mTxtSpecialItemNum = UGUITool.GetChildControl<Text>(mGoSpecialBonusRoot, "Txt_ItemNum");
        #endregion

        // Runs before InitWnd when the row is created, so it only draws when mBindingSwipeData
        // has already been set.
        if (mBindingSwipeData != null) {
            ShowInfo();
        }
    }
    #endregion

    #region 数据刷新
    private void ShowInfo() {
        List<AsyncArenaSwipeBonusData> bonusList = mBindingSwipeData.mNormalBonusList;
        // With no bonus list the row is left unchanged, including the order text and the markers.
        if (bonusList == null) {
            return;
        }
        mTxtSwipeOrder.text = string.Format(RefLanguage.GetLanguage("$Win_ArenaMopup_03").Content, mBindingSwipeData.mOrder);
        bool isWin = mBindingSwipeData.mIsWin;
        if (isWin) {
            mGoWin.SetActive(true);
            mGoFail.SetActive(false);
        } else {
            mGoWin.SetActive(false);
            mGoFail.SetActive(true);
        }
        int i;
        // Fills one slot per bonus; with one bonus, slot 0 is filled and the next loop hides slot
        // 1.
        for(i = 0; i < bonusList.Count; ++i) {
            mImgBonusIcon[i].gameObject.SetActive(true);
            mTxtBonusNum[i].gameObject.SetActive(true);
            AsyncArenaSwipeBonusData bonusData = bonusList[i];
            RefUniformItem refData = RefUniformItem.GetRefdata(bonusData.mItemId);
            RefIcon.SetSprite(mImgBonusIcon[i], refData.Icon);
            mTxtBonusNum[i].text = bonusData.mItemNum.ToString();
        }
        // Continues from where the first loop stopped, hiding the slots that have no bonus.
        for(; i < 2; ++i) {
            mImgBonusIcon[i].gameObject.SetActive(false);
            mTxtBonusNum[i].gameObject.SetActive(false);
        }
        mGoSpecialBonusRoot.SetActive(false);
    }

    private void OnAnimaComplete() {
        // Sends the message that the mop-up item animation has ended.
        MsgSender.SendMsg(SendType.MopupItemAniEnd);
    }
    #endregion
}
