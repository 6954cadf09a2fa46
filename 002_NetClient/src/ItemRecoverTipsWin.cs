/*
 * Shows a tooltip for an item that recovers over time, fed by an ItemRecoverBiz. After binding the
 * biz, it subscribes to the remaining recovery time, fills the static texts and places the content
 * panel beside the pointer that opened it. Each new mRecoverLeftTime value switches the display
 * between the full message and a countdown. The biz is disposed once the window has closed.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public class ItemRecoverTipsWin : UIBaseWindow
{
    private Text mTxtNext;
    private Text mTxtNextTime;
    private Text mTxtIntervalTime;
    private Text mTxtHasBuyTimes;
    private GameObject mGoContent;

    private ItemRecoverBiz mItemRecoverBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mGoContent = transform.Find("Go_Content").gameObject;
        mTxtNext = UGUITool.GetChildControl<Text>(mGoContent, "Go_Next/Txt_Next");
        mTxtNextTime = UGUITool.GetChildControl<Text>(mGoContent, "Go_Next/Txt_Time");
        mTxtIntervalTime = UGUITool.GetChildControl<Text>(mGoContent, "Go_Interval/Txt_Time");
        mTxtHasBuyTimes = UGUITool.GetChildControl<Text>(mGoContent, "Go_Limit/Txt_Limit");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        mItemRecoverBiz.Dispose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        mItemRecoverBiz = windowBiz as ItemRecoverBiz;
        subscribe.Add(mItemRecoverBiz.mRecoverLeftTime.Subscribe(x => { OnRecoverLeftTimeChange(x); }));
        // Runs once, right after the subscription; only the countdown part updates afterwards.
        ShowTipsInfo();
    }

    private void OnRecoverLeftTimeChange(int leftTime)
    {
        // When the item is full, the countdown text is hidden instead of being left showing a
        // time.
        if (mItemRecoverBiz.mIsFull)
        {
            mTxtNext.text = mItemRecoverBiz.mFullTips;
            mTxtNextTime.gameObject.SetActive(false);
        }
        else
        {
            mTxtNext.text = mItemRecoverBiz.mRecoverTips;
            mTxtNextTime.gameObject.SetActive(true);
            // Formats the property's current Value through TimeUtil rather than using the leftTime
            // argument.
            mTxtNextTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(mItemRecoverBiz.mRecoverLeftTime.Value);
        }
    }

    private void ShowTipsInfo()
    {
        // mRecoverOffset is shown with the localized minute unit appended.
        mTxtIntervalTime.text = mItemRecoverBiz.mRecoverOffset + RefLanguage.GetLanguage("Minute").Content;
        mTxtHasBuyTimes.text = string.Format(mItemRecoverBiz.mHasBuyDesc, mItemRecoverBiz.mGood.buyTimes, mItemRecoverBiz.mGood.totalTimes);
        var rect = mGoContent.GetComponent<RectTransform>();
        var canvasRect = mGoContent.transform.parent.GetComponent<RectTransform>();
        // Starts half the panel width to the right of the pointer, so the panel sits beside it
        // rather than centred on it.
        Vector3 pos = new Vector3(mItemRecoverBiz.mPointerEventData.position.x + rect.rect.width / 2, mItemRecoverBiz.mPointerEventData.position.y, 0);
        // Keeps the panel inside the canvas vertically by clamping its edges to the top or bottom
        // of the canvas; the point is measured in the canvas's local space.
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, pos, mItemRecoverBiz.mPointerEventData.pressEventCamera, out localPos))
        {
            if (localPos.y + rect.rect.height / 2 > canvasRect.rect.yMax)
            {
                localPos.y = canvasRect.rect.yMax - rect.rect.height / 2;
            }
            else if (localPos.y - rect.rect.height / 2 < canvasRect.rect.yMin)
            {
                localPos.y = canvasRect.rect.yMin + rect.rect.height / 2;
            }
            // Converts the clamped local point back to a screen y through the same camera; x keeps
            // the pointer offset.
            pos.y = RectTransformUtility.WorldToScreenPoint(mItemRecoverBiz.mPointerEventData.pressEventCamera, canvasRect.TransformPoint(localPos)).y;
        }
        var worldPos = transform.position;
        // If this conversion fails, the panel keeps its previous position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.gameObject.GetComponent<RectTransform>(), pos, mItemRecoverBiz.mPointerEventData.pressEventCamera, out worldPos))
        {
            mGoContent.transform.position = worldPos;
        }
    }
}
