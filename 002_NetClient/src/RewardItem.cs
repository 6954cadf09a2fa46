/*
 * Wraps one reward row instance: a rank label, a grade icon and two item icon/count pairs, all
 * located by child path in the constructor. InitInfo fills a rank-reward row from parallel item id
 * and count lists, with an optional grade icon. InitInfoDuelist fills a daily duelist row: it
 * always sets the grade icon, hides item slot 0 and puts the given count beside a fixed item's
 * icon in slot 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RewardItem
{
    private GameObject Parent;
    private Image Img_RewardGrade;
    private Text Txt_RankNum;
    private Image[] ItemImage = new Image[2];
    private Text[] ItemText = new Text[2];
    public RewardItem(GameObject _parent)
    {
        Parent = _parent;
        Img_RewardGrade = UGUITool.GetChildControl<Image>(_parent, "Go_Rank/Img_RewardGrade");
        Txt_RankNum = UGUITool.GetChildControl<Text>(_parent, "Go_Rank/Txt_RankNum");
        for (int i = 0; i < ItemText.Length; i++)
        {
            ItemImage[i]= UGUITool.GetChildControl<Image>(_parent, string.Format("Img_ItemIcon_{0}", i+1));
            // Each count text is looked up under its own item icon rather than under the row root.
            ItemText[i] = UGUITool.GetChildControl<Text>(ItemImage[i].gameObject, "Txt_ItemNum");
        }
    }
    public void InitInfo(string _rank, List<int> _itemID, List<int> _itemnum, string _icon)
    {
        Txt_RankNum.text = _rank;
        // Passing a null icon hides the grade image, as the season rows do.
        Img_RewardGrade.gameObject.SetActive(_icon != null);
        if (_icon != null)
        {
            RefIcon.SetSprite(Img_RewardGrade, _icon);
        }
        // Reads entries 0 and 1 of both lists, so each list needs at least two items, paired by
        // index.
        for (int i = 0; i < ItemImage.Length; i++)
        {
            RefUniformItem ruitem = RefUniformItem.GetRefdata(_itemID[i]);
            ItemImage[i].gameObject.SetActive(true);
            RefIcon.SetSprite(ItemImage[i], ruitem.Icon);
            ItemText[i].gameObject.SetActive(true);
            ItemText[i].text = _itemnum[i].ToString();
        }
    }

    public void InitInfoDuelist(string _rank,int _itemnum,string _icon)
    {
        Txt_RankNum.text = _rank;
        RefIcon.SetSprite(Img_RewardGrade, _icon);
        // Slot 0 is hidden. Slot 1 gets its text and sprite but is not re-activated here, so it
        // keeps its current active state.
        for (int i = ItemImage.Length-1; i >=0; i--)
        {
            if (i==0)
            {
                ItemText[i].gameObject.SetActive(false);
                ItemImage[i].gameObject.SetActive(false);
                continue;
            }
            RefUniformItem ruitem = RefUniformItem.GetRefdata(49);
            ItemText[i].text = _itemnum.ToString();
            RefIcon.SetSprite(ItemImage[i], ruitem.Icon);
        }
    }
}
