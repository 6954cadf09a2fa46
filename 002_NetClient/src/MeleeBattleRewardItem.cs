/*
 * Wraps one reward row. The constructor finds the rank text, the grade icon and two item slots
 * under a given object. InitInfo fills them from rank text, item id and count lists, and an icon
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class MeleeBattleRewardItem
    {
        GameObject Parent;
        Image Img_RewardGrade;
        Text Txt_RankNum;//排名
        /// <summary>
        /// Two item slots match the children Img_ItemIcon_1 and Img_ItemIcon_2, and each slot's
        /// count text is looked up under its icon.
        /// </summary>
        private Image[] ItemImage = new Image[2];
        private Text[] ItemText = new Text[2];

        public MeleeBattleRewardItem(GameObject _parent)
        {
            Parent = _parent;

            Img_RewardGrade = UGUITool.GetChildControl<Image>(_parent, "Go_Rank/Img_RewardGrade");
            Txt_RankNum = UGUITool.GetChildControl<Text>(_parent, "Go_Rank/Txt_RankNum");

            for (int i = 0; i < ItemText.Length; i++)
            {
                ItemImage[i] = UGUITool.GetChildControl<Image>(_parent, string.Format("Img_ItemIcon_{0}", i + 1));
                ItemText[i] = UGUITool.GetChildControl<Text>(ItemImage[i].gameObject, "Txt_ItemNum");
            }
        }

        /// <summary>
        /// 初始化排名等级信息
        /// </summary>
        public void InitInfo(string _rank, List<int> _itemID, List<int> _itemnum, string _icon)
        {
            Txt_RankNum.text = _rank;
            // A null icon name hides the grade image; any other value shows it and sets its
            // sprite.
            Img_RewardGrade.gameObject.SetActive(_icon != null);
            if (_icon != null)
            {
                RefIcon.SetSprite(Img_RewardGrade, _icon);
            }

            // Both lists need at least two entries, since slot i reads _itemID[i] and _itemnum[i].
            for (int i = 0; i < ItemImage.Length; i++)
            {
                var refData = RefUniformItem.GetRefdata(_itemID[i]);
                ItemImage[i].gameObject.SetActive(true);
                RefIcon.SetSprite(ItemImage[i], refData.Icon);
                ItemText[i].gameObject.SetActive(true);
                ItemText[i].text = _itemnum[i].ToString();
            }

        }
    }
