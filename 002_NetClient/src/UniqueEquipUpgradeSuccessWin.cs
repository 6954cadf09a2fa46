/*
 * Shows the result of a unique-equipment upgrade. The old level and the new level of the item
 * appear side by side with an arrow between them, along with the attribute bonus the new level
 * grants. AddSubscribe reads the window's UniqueEquipBiz and fills both item views. A coroutine
 * then plays effects on the old icon, the arrow and the new icon in turn, and only after that does
 * a click close the window. Closing recalculates the hero's properties and stops every effect
 * started here, while Escape closes an Opened window without waiting for the effects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class UniqueEquipUpgradeSuccessWin : UIBaseWindow, IPointerClickHandler,IEscapeClickHandler
{
    private Text txtAttribute;//属性加成
    private EquipUniqueItem goNextEquip;
    private EquipUniqueItem goCurEquip;
    private Image imgArrow;//箭头
    private UniqueEquipBiz biz;
    /// <summary>
    /// Stays false until PlayEffect finishes, about 1.1 seconds after InitInfo, so clicks during
    /// the animation are ignored. AddSubscribe resets it on every subscription.
    /// </summary>
    private bool isCanClosed = false;
    /// <summary>
    /// Set in InitInfo from biz.ActorId and read in OnPreClose to recalculate that hero's
    /// properties.
    /// </summary>
    private int heroID;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtAttribute = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UpgradeSuccess/Go_AttributeBonus/Txt_Attribute");
        goNextEquip = new EquipUniqueItem(this.transform.Find("Go_UpgradeSuccess/Go_UniqueEquip/Go_NextEquip").gameObject);
        goCurEquip = new EquipUniqueItem(transform.Find("Go_UpgradeSuccess/Go_UniqueEquip/Go_CurEquip").gameObject);
        imgArrow = UGUITool.GetChildControl<Image>(this.gameObject, "Go_UpgradeSuccess/Go_UniqueEquip/Img_Arrow");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Singleton<SFXPlay>.Instance.PlayUIEffect(this.gameObject, "E_UI_BuildingItemDrop_1", 1, true, winInfo.windowType);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        HeroModule.BizHero.CalculateProperties(heroID, false);
        Singleton<SFXPlay>.Instance.Stop(this.gameObject, "E_UI_BuildingItemDrop_1");
        // Each Stop must use the same object and effect name as the matching PlayUIEffect call in
        // OnAfterOpen or PlayEffect.
        Singleton<SFXPlay>.Instance.Stop(goCurEquip.Img_Icon.gameObject, "E_WeaponEvolution_2");
        Singleton<SFXPlay>.Instance.Stop(imgArrow.gameObject, "E_WeaponEvolution_4");
        Singleton<SFXPlay>.Instance.Stop(goNextEquip.Img_Icon.gameObject, "E_WeaponEvolution_2_1");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be assigned before InitInfo, which reads ActorId, UniqueEquipId and
        // UniqueEquiLevel from it.
        biz = windowBiz as UniqueEquipBiz;
        isCanClosed = false;
        InitInfo();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The click is reported through SendUseInteractiveDataToPhp even while the window cannot
        // close yet.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);
        if (isCanClosed)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        }
    }
    #region PC返回事件
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
    #endregion
    #region 信息设置
    /// <summary>
    /// 信息设置
    /// </summary>
    void InitInfo()
    {
        heroID = biz.ActorId;
        RefUniformItem refInfo = RefUniformItem.GetRefdata(biz.UniqueEquipId);
        // One level below biz.UniqueEquiLevel, never negative: a level of 3 gives 2, and a level
        // of 0 gives 0 rather than -1.
        int curLevel = Mathf.Clamp(biz.UniqueEquiLevel - 1, 0, int.MaxValue);
        int uniqueEquipId = RefUniqueWeaponConf.LevelGetQueWeaponID(biz.ActorId, curLevel);
        RefUniqueWeaponConf curInfo = RefUniqueWeaponConf.GetRefData(uniqueEquipId);

        int maxLevel = RefGeneral.GetIntValue("UniqueMaxLevel", 0);
        // The next level's config is looked up as id + 1, so the config ids for one actor's weapon
        // levels have to be consecutive.
        RefUniqueWeaponConf nextInfo = RefUniqueWeaponConf.GetRefData(uniqueEquipId + 1);

        InitEquipUniqueItem(goCurEquip, refInfo, curInfo);
        InitEquipUniqueItem(goNextEquip, refInfo, nextInfo);

        // Only the first entry of attributeList is shown. If no property row is found, the method
        // returns before PlayEffect starts, so isCanClosed stays false and clicks never close the
        // window.
        RefProperties data = RefProperties.GetRefData((int)nextInfo.attributeList[0]);

        if (data == null)
            return;

        // For percentage attributes, attrValue is scaled by 0.01, so 250 becomes "2.5%". Other
        // attributes print the raw value.
        string attrValue = (nextInfo.isPercent == 1) ? string.Format("{0}%", (nextInfo.attrValue * 0.01)) : nextInfo.attrValue.ToString();
        txtAttribute.text = string.Format("{0}+{1}", GameMessage.GetLang(data.Name), attrValue);
        // The coroutine is started by its name string, so the string must match the method name
        // PlayEffect.
        StartCoroutine("PlayEffect");
    }

    /// <summary>
    /// Waits 0.5 s before the old-icon effect, then 0.2 s before each of the arrow and new-icon
    /// effects, and a final 0.2 s before allowing close.
    /// </summary>
    IEnumerator PlayEffect()
    {
        yield return new WaitForSeconds(0.5f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(goCurEquip.Img_Icon.gameObject, "E_WeaponEvolution_2", 1, true, WindowType.Flag);
        yield return new WaitForSeconds(0.2f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(imgArrow.gameObject, "E_WeaponEvolution_4", 1, true, WindowType.Flag);
        yield return new WaitForSeconds(0.2f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(goNextEquip.Img_Icon.gameObject, "E_WeaponEvolution_2_1", 1, true, WindowType.Flag);
        yield return new WaitForSeconds(0.2f);
        isCanClosed = true;
    }

    /// <summary>
    /// Sets the icon, plus a background and frame chosen by quality. It then shows the first
    /// _info.level sign images using the sprite for quality - 1 and hides the rest. For example,
    /// level 2 with five signs shows two.
    /// </summary>
    void InitEquipUniqueItem(EquipUniqueItem _curitem,RefUniformItem _item,RefUniqueWeaponConf _info)
    {
        RefIcon.SetSprite(_curitem.Img_Icon,_info.uniWeaponIcon);
        RefIcon.SetSprite(_curitem.Img_Bg,string.Format("equipQualityBG_{0}",_info.quality));
        RefIcon.SetSprite(_curitem.Img_Frame, string.Format("equipQualityFrame_{0}", _info.quality));
        for (int i = 0; i < _curitem.SignList.Count;i++ )
        {
            if (i < _info.level)
                RefIcon.SetSprite(_curitem.SignList[i], string.Format("UniqueEquipQuality{0}", _info.quality - 1));
            _curitem.SignList[i].gameObject.SetActive(i < _info.level);
        }

    }
    #endregion
}
