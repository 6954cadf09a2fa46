/*
 * Shows a preview row for a unique equip: its icon, quality background and frame, plus up to four
 * attribute strips.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Go_UniqueEquipPreviewListItem : MonoBehaviour
{
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    /// <summary>
    /// Fixed at four strips; Awake binds strip i to child "Go_Attribute{i}", so the prefab needs
    /// Go_Attribute0 to Go_Attribute3.
    /// </summary>
    private AttributeStrip[] attributeStrip = new AttributeStrip[4];
    List<ActorPropertyType> keys = new List<ActorPropertyType>();

    void Awake ()
    {
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            attributeStrip[i] = new AttributeStrip(transform.Find(string.Format("Go_Attribute{0}",i)).gameObject);
        }
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Frame");
    }

    public void InitInfo(Dictionary<ActorPropertyType, WeapProperty> _allPropertyDic, RefUniqueWeaponConf _conf, int _quality, RefUniformItem _item)
    {
        RefIcon.SetSprite(Img_Icon, _item.Icon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", _quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", _quality));
        keys.Clear();
        // Keys follow the dictionary's enumeration order; only the first four get a strip and any
        // others are not shown.
        keys.AddRange(_allPropertyDic.Keys);
        // True when the config quality is below the previewed quality; in that case every
        // attribute is grayed, whatever its own isunlock flag says.
        bool _IsUnlock = _conf.quality < _quality;
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            if (i < keys.Count)
            {
                //如果该属性已解锁，绿色，否则灰色
                attributeStrip[i].Parent.SetActive(true);
                attributeStrip[i].Txt_Attribute.color = !_allPropertyDic[keys[i]].isunlock || _IsUnlock ? Constant.UniquePropertyGray : Constant.CatColorWhite;
                attributeStrip[i].Txt_Num.color = !_allPropertyDic[keys[i]].isunlock || _IsUnlock ? Constant.UniquePropertyGray : Constant.CatColorGreen;
                attributeStrip[i].Txt_Attribute.text = GameMessage.GetLang(_allPropertyDic[keys[i]].name);
                // Level text is optional per strip and is only written when the strip has one.
                if (attributeStrip[i].Txt_Level != null)
                {
                    attributeStrip[i].Txt_Level.color = !_allPropertyDic[keys[i]].isunlock || _IsUnlock ? Constant.UniquePropertyGray : Constant.CatColorWhite;
                    attributeStrip[i].Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _allPropertyDic[keys[i]].lv);
                }
                // ispercen == 1 means addValue is in hundredths of a percent: 1500 shows "+ 15%".
                // Any other value shows "+ 1500".
                attributeStrip[i].Txt_Num.text = _allPropertyDic[keys[i]].ispercen != 1 ? string.Format("+ {0}", _allPropertyDic[keys[i]].addValue) : string.Format("+ {0}%", _allPropertyDic[keys[i]].addValue * 0.01);
                attributeStrip[i].PropertyType = keys[i];
            }
            else
            {
                // Strips without a key are hidden, so a dictionary with two properties shows two
                // rows.
                attributeStrip[i].Parent.SetActive(false);
            }
        }
    }
}
