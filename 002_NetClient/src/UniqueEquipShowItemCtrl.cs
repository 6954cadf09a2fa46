/*
 * Drives one quality tile of the unique-weapon preview list. Awake caches the tile's images and
 * its four attribute rows, and Init then fills the icon, quality background, frame and rows from
 * config entries that UniqueEquipShowWin supplies. A click asks that window to switch to this
 * tile's quality. The window then calls SetSelectedBg on every tile, so only the tile whose
 * quality equals its curQuality shows the highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UniqueEquipShowItemCtrl : MonoBehaviour, IPointerClickHandler
{
    private Image Img_Selected;
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    /// <summary>
    /// Fixed at four rows, named Go_Attribute0 to Go_Attribute3; Init hides rows beyond the
    /// supplied entries, and entries past the fourth are not shown.
    /// </summary>
    private GameObject[] Go_AttributeArray = new GameObject[4];
    private int quality;
    private UniqueEquipShowWin parent;

    private void Awake()
    {
        Img_Selected = UGUITool.GetChildControl<Image>(gameObject, "Go_Background/Img_Selected");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Frame");
        
        for (int i = 0; i < Go_AttributeArray.Length; i++)
        {
            Go_AttributeArray[i] = transform.Find(string.Format("Go_Attribute{0}", i)).gameObject;
        }
    }

    /// <summary>
    /// _refdataList holds this quality's entries in level order, and its first entry supplies the
    /// icon, so the list must not be empty. _heroId is not read here.
    /// </summary>
    public void Init(int _heroId, UniqueEquipShowWin _parent, int _quality, List<RefUniqueWeaponConf> _refdataList)
    {
        parent = _parent;
        quality = _quality;

        RefIcon.SetSprite(Img_Icon, _refdataList[0].uniWeaponIcon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", _quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", _quality));

        Img_Selected.gameObject.SetActive(parent.curQuality == quality);

        for (int i = 0; i < Go_AttributeArray.Length; i++)
        {
            if (i < _refdataList.Count)
            {
                Go_AttributeArray[i].SetActive(true);
                // Each row is greyed by comparing its unlock level with the current unique weapon
                // value from BizHero.
                SetAttribute(Go_AttributeArray[i], _refdataList[i], HeroModule.BizHero.GetUniqueWeapon());
            }
            else
            {
                Go_AttributeArray[i].SetActive(false);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UIRootTwoD.Instance.SendUseInteractiveDataToPhp(gameObject);
        HeroInfoWin win = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
        // Ignores clicks on the tile already selected and clicks made while the hero model is
        // still loading; passing quality - 1 makes the window set curQuality back to this tile's
        // quality.
        if (parent != null && parent.curQuality != quality && win != null && win.GetIsActorLoadFinished())
        {
            parent.SetUniqueEquipShow(quality - 1, true);
        }
    }

    public void SetSelectedBg()
    {
        Img_Selected.gameObject.SetActive(parent.curQuality == quality);
    }

    /// <summary>
    /// A missing label is skipped. For example, with _level 3 and reallevel 5 the row turns grey. A
    /// percent entry with attrValue 250 shows "+ 2.5%"; any other entry shows the raw value.
    /// </summary>
    private void SetAttribute(GameObject _go, RefUniqueWeaponConf _refdata, int _level)
    {
        Text txt_level = UGUITool.GetChildControl<Text>(_go, "Txt_Level");
        Text txt_attribute = UGUITool.GetChildControl<Text>(_go, "Txt_Attribute");
        Text txt_value = UGUITool.GetChildControl<Text>(_go, "Txt_Num");

        if (txt_level != null)
        {
            txt_level.color = _level < _refdata.reallevel ? Constant.UniquePropertyGray : Constant.CatColorWhite;
            txt_level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _refdata.reallevel);
        }

        if (txt_attribute != null)
        {
            txt_attribute.color = _level < _refdata.reallevel ? Constant.UniquePropertyGray : Constant.CatColorWhite;
            txt_attribute.text = GameMessage.GetLang(_refdata.attributeList[0].ToString());
        }

        if (txt_value != null)
        {
            txt_value.color = _level < _refdata.reallevel ? Constant.UniquePropertyGray : Constant.CatColorGreen;
            txt_value.text = _refdata.isPercent == 1 ? string.Format("+ {0}%", _refdata.attrValue * 0.01) : string.Format("+ {0}", _refdata.attrValue);
        }
    }
}
