/*
 * Fills a tooltip with a trap's icon, level, name, description, size and placement count, and
 * keeps the count current. Awake must have found the controls first. InitCtrl binds the trap and
 * UGCBiz, paints the fields, then replaces any earlier subscription with one on mCanSetNum, so
 * rebinding never leaves an old trap's count updating the text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UGCTrapTooltipCtrl : MonoBehaviour
{
    protected List<IDisposable> subscribe = new List<IDisposable>();

    private Image mImgIcon;
    private Text mTxtLevel;
    private Text mTxtName;
    private Text mTxtSize;
    private Text mTxtDesc;
    private Text mTxtSettingNum;

    private UGCItemTrap mBindTrapItem;
    private UGCBiz mBindUGCBiz;

    void Awake()
    {
        GameObject goInfo = transform.Find("Go_TrapInfo").gameObject;
        GameObject goIcon = goInfo.transform.Find("Go_Icon").gameObject;
        mImgIcon = UGUITool.GetChildControl<UnityEngine.UI.Image>(goIcon, "Img_Icon");
        GameObject goTxt = goInfo.transform.Find("Go_Txt").gameObject;
        mTxtName = UGUITool.GetChildControl<UnityEngine.UI.Text>(goTxt, "Txt_Name");
        mTxtSize = UGUITool.GetChildControl<UnityEngine.UI.Text>(goTxt, "Txt_Size");
        mTxtSettingNum = UGUITool.GetChildControl<UnityEngine.UI.Text>(goTxt, "Txt_SettingTimes");
        mTxtLevel = UGUITool.GetChildControl<UnityEngine.UI.Text>(goTxt, "Txt_Level");
        mTxtDesc = UGUITool.GetChildControl<UnityEngine.UI.Text>(goInfo, "Go_Interduce/Txt_Interduce");
    }

    public void InitCtrl(UGCItemTrap trapItem, UGCBiz biz)
    {
        mBindTrapItem = trapItem;
        mBindUGCBiz = biz;
        ShowTrapInfo();

        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(trapItem.mCanSetNum.Subscribe(x => { OnTrapNumChange(x); }));
    }

    private void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    private void ShowTrapInfo()
    {
        RefUGCTrap refUGCTrap = mBindTrapItem.GetRefData();
        RefIcon.SetSprite(mImgIcon, refUGCTrap.trapIcon);
        mTxtLevel.text = refUGCTrap.trapLvl.ToString();
        mTxtName.text = GameMessage.GetLang(refUGCTrap.trapName);
        mTxtDesc.text = GameMessage.GetLang(refUGCTrap.trapDesc);
        mTxtSettingNum.text = mBindTrapItem.mCanSetNum.ToString();
        mTxtSize.text = refUGCTrap.spaceType;
    }

    /// <summary>
    /// Updates the count text, and when no placements remain, clears the trap selection in UGCBiz
    /// with -1.
    /// </summary>
    private void OnTrapNumChange(int trapNum)
    {
        mTxtSettingNum.text = trapNum.ToString();
        if (trapNum == 0)
        {
            mBindUGCBiz.SetCurSelectedTrap(-1);
        }
    }
}
