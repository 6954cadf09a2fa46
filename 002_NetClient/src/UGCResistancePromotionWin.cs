/*
 * Three small view holders, each caching controls found by fixed child names under a given root:
 * an icon with frame and level text, a currency icon with amount text, and an attribute row with
 * name, base value and increased value texts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class ResistanceInfo
{
    public GameObject Go_Icon;
    public Image Img_Frame;
    public Image Img_Icon;
    public Text Txt_Level;

    /// <summary>
    /// The lookups run once here, so these fields keep the controls that existed when the holder
    /// was built.
    /// </summary>
    public ResistanceInfo(GameObject _parent)
    {
        Go_Icon = _parent;
        Img_Frame = UGUITool.GetChildControl<Image>(Go_Icon, "Img_Frame");
        Img_Icon = UGUITool.GetChildControl<Image>(Go_Icon, "Img_Icon");
        Txt_Level = UGUITool.GetChildControl<Text>(Go_Icon, "Txt_Level");
    }
}

public class CostInfo
{
    public GameObject Go_Coin;
    public Image Img_Icon;
    public Text Txt_CoinNum;

    public CostInfo(GameObject _parent)
    {
        Go_Coin = _parent;
        Img_Icon = UGUITool.GetChildControl<Image>(Go_Coin, "Img_Icon");
        Txt_CoinNum = UGUITool.GetChildControl<Text>(Go_Coin, "Txt_CoinNum");
    }

}
public class AttributeInfo
{
    public GameObject Go_UGCUpgradeAttributeItem;
    public Image Img_Icon;
    public Text Txt_Name;
    public Text Txt_Basic;
    public Text Txt_Increased;

    public AttributeInfo(GameObject _parent)
    {
        Go_UGCUpgradeAttributeItem = _parent;
        Img_Icon = UGUITool.GetChildControl<Image>(Go_UGCUpgradeAttributeItem, "Img_Icon");
        Txt_Name = UGUITool.GetChildControl<Text>(Go_UGCUpgradeAttributeItem, "Txt_Name");
        // The two value texts sit one level deeper, under the row's Go_Attribute child.
        Txt_Basic = UGUITool.GetChildControl<Text>(Go_UGCUpgradeAttributeItem, "Go_Attribute/Txt_Basic");
        Txt_Increased = UGUITool.GetChildControl<Text>(Go_UGCUpgradeAttributeItem, "Go_Attribute/Txt_Increased");
    }
}
