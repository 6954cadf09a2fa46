/*
 * Shows the details of the equipment held in ItemManager.CurShowEquip, with Replace and Demount
 * buttons and a red tag when a different recommended item exists for the same slot. OnInitGUI
 * finds the controls and wires the buttons. AddSubscribe keeps the details and tag in step with
 * every change to the shown equipment. The static Environment flag, read on open and close, picks
 * the animation and whether the buttons show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;


public class HeroEquipToolTipWin: UIBaseWindow, IEscapeClickHandler
{
    public enum ApplicationEnvironment
    {
        HeroEquip,
        Smithy,
    }


    /// <summary>
    /// Static, so one value serves every instance; it must be set before the window opens, since
    /// OnPreOpen and OnPreClose read it.
    /// </summary>
    public static ApplicationEnvironment Environment = ApplicationEnvironment.HeroEquip;

    
    //----------controls define----------//
    Button btnReplace;
    Button btnDemount;
    GameObject redTag;
    // property animator
    Animator anim;
    //----------controls define----------//
    //----------EquipInfo----------//
    EquipInfoGroup equipInfo = new EquipInfoGroup();
    

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        
        equipInfo.OnInitGUI(transform.Find("Go_Main").gameObject);
		
		btnReplace = gameObject.GetChildControl<Button>("Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace");
        redTag = gameObject.GetChildControl<Transform>("Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace/Img_RedPoint").gameObject;
        
		btnDemount = gameObject.GetChildControl<Button>("Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Demount");
		btnReplace.onClick.AddListener(BtnReplace_OnClick);
        btnDemount.onClick.AddListener(BtnDemount_OnClick);

        anim = GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        var brotherWin = Singleton<UIWindowController>.Instance.GetWindow<HeroEquipWin>("HeroEquipWin");
        // In Unity UI a lower sibling index draws earlier, so taking HeroEquipWin's index puts
        // this tooltip just behind that window.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin") && gameObject.transform.GetSiblingIndex() > brotherWin.transform.GetSiblingIndex())
        {
            gameObject.transform.SetSiblingIndex(brotherWin.transform.GetSiblingIndex());
        }
        


        var curEquip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        var recommendEquip = curEquip == null ? null : Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)curEquip.refEquipData.Slot, curEquip);
        // A null current equip leaves recommendEquip null, so this branch always hides the tag.
        if(curEquip == null)
        {
            redTag.SetActive(recommendEquip != null);
        }
        else
        {
            // The tag shows only when the recommendation is a different instance, e.g. recommended
            // instance 7 against shown instance 7 stays hidden.
            redTag.SetActive(recommendEquip != null && recommendEquip.InstanceId != curEquip.InstanceId);
        }
        // In the smithy context both action buttons are hidden.
        if(Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyOpen");
            btnReplace.gameObject.SetActive(false);
            btnDemount.gameObject.SetActive(false);
        }
        else
        {
            anim.Play("For_Win_HeroEquipOpen");
            btnReplace.gameObject.SetActive(true);
            btnDemount.gameObject.SetActive(true);
        }
    }

    protected override void OnPreClose()
    {
        if(Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyClose");
        }
        else
        {
            anim.Play("For_Win_HeroEquipClose");
        }
        // Sent on every close, whichever environment is active.
        WinMsg.SendMsg(WinMsgType.OnHeroEquipWinClose);
        base.OnPreClose();
    }
    

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Held in the base class's subscribe collection; each new value refreshes the details and
        // the tag.
        subscribe.Add(
            Singleton<ItemManager>.Instance
            .CurShowEquip
            .Subscribe(x =>
            {
                OnCurShowEquipChange(x);
            }));
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed only while fully opened; otherwise false reports it as not handled.
        if(windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);
            return true;
        }
        return false;
    }


    void OnCurShowEquipChange(HeroEquip _equip)
    {
        equipInfo.OnShowEquipment(_equip);
        var recommendEquip = _equip == null ? null : Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)_equip.refEquipData.Slot, _equip);
        // Same rule as on open: the tag needs a recommendation that is a different instance.
        if(recommendEquip != null && recommendEquip.InstanceId != _equip.InstanceId)
        {
            ShowRedPoint(recommendEquip);
        }
        else
        {
            ShowRedPoint(null);
        }
    }


    void BtnReplace_OnClick()
    {
        Singleton<ItemManager>.Instance.DoOpenReplaceEquipList();
    }
    void BtnDemount_OnClick()
    {
        Singleton<ItemManager>.Instance.DoUnfixEquip();
    }


    /// <summary>
    /// Only the argument's nullness matters here.
    /// </summary>
    void ShowRedPoint(HeroEquip _equip)
    {
        if(_equip!= null)
        {
            redTag.SetActive(true);
        }
        else
        {
            redTag.SetActive(false);
        }
    }
}
