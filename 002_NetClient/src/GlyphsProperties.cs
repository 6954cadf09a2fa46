/*
 * Gathers the level, name and count texts and two background images under one UI object, so other
 * code can fill in one property entry without searching the hierarchy again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Glyphs 属性
/// </summary>
public class GlyphsProperties
{
    //属性
    public GameObject Go_Properties;
    public Text Txt_Level;
    public Text Txt_PropertiesName;
    public Text Txt_Num;
    public Image Img_Bg_Activate;
    public Image Img_Bg;

    public GlyphsProperties(GameObject _parent)
    {
        Go_Properties = _parent;
        // The activate image is looked up by the nested path Img_Bg/Img_Bg_Activate under _parent,
        // not by its name alone.
        Img_Bg_Activate = UGUITool.GetChildControl<Image>(_parent, "Img_Bg/Img_Bg_Activate");
        Img_Bg = UGUITool.GetChildControl<Image>(_parent, "Img_Bg");
        Txt_Level = UGUITool.GetChildControl<Text>(_parent, "Txt_Level");
        Txt_PropertiesName = UGUITool.GetChildControl<Text>(_parent, "Txt_PropertiesName");
        Txt_Num = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
    }
}
