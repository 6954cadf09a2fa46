/*
 * Shows one row of the duelist ranking: rank, head icon, name, score, a title icon picked from the
 * score, and a medal for the top three. InitData binds the row to its scroll rect and its first
 * entry. When the infinite scroll moves the row to the other end, DoFirstToLast and DoLastToFirst
 * pull the next or previous entry from that scroll rect and redraw the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuelistRankItem : InfiniteItem {
    private Text txtRank;//排名
    private Image imgIcon;//头像
    private Text txtName;//名字
    private Text txtScore;//积分
    private Image imgTitleIcon;//称号图片

    private GameObject goImgRank;
    private Image imgRank;//排名标志

    /// <summary>
    /// Owner that hands out replacement entries while scrolling and maps a score to a title.
    /// </summary>
    private DuelistRankScrollRect dRscrollRect;
    private NetClient.DuelistRankInfo data;

    protected override void Awake()
    {
        base.Awake();
        txtRank = UGUITool.GetChildControl<Text>(gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Rank");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GeneralRankGroup/Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Name");
        txtScore = UGUITool.GetChildControl<Text>(gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Score");
        imgTitleIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GeneralRankGroup/Go_Group/Img_Title");

        goImgRank = transform.Find("Go_GeneralRankGroup/Go_Group/Img_Rank").gameObject;
        imgRank = UGUITool.GetChildControl<Image>(gameObject, "Go_GeneralRankGroup/Go_Group/Img_Rank");
    }

    public void InitData(DuelistRankScrollRect _scrollRect, NetClient.DuelistRankInfo _data)
    {
        dRscrollRect = _scrollRect;
        data = _data;

        Refresh();
    }

    protected void Refresh()
    {
        // The scroll rect returns null when no entry is left in the pulled direction, so the row
        // hides instead of showing the entry it held before.
        if (data == null) { gameObject.SetActive(false); return; }
        gameObject.SetActive(true);

        txtRank.text = data._rank.ToString();
        RefIcon.SetSprite(imgIcon, RefActor.GetRefData(data._icon).HeadIcon);
        txtName.text = data._name;
        txtScore.text = data._score.ToString();
        RefIcon.SetSprite(imgTitleIcon, dRscrollRect.GetRefDuelistTitle(data._score).TitleIcon);
        // Ranks 1 to 3 get a medal sprite built from the rank. For example, rank 2 loads
        // "Adorn_Rank_02". Other ranks hide the medal object.
        if (data._rank <= 3)
        {
            goImgRank.SetActive(true);
            RefIcon.SetSprite(imgRank, string.Format("Adorn_Rank_0{0}", data._rank));
        }
        else { goImgRank.SetActive(false); }
    }

    #region 滚动部分
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        data = dRscrollRect.GetNextData();
        Refresh();
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        data = dRscrollRect.GetPreviouData();
        Refresh();
    }
    #endregion
}
