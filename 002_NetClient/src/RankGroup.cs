/*
 * One recycled row of an infinite-scroll ranking list, showing a player's name, rank and up to
 * three heroes. Awake caches the controls and the three Rank_HeroIcon slots, and casts the owning
 * scroll view to RanklistScrollView. When the base class moves the row from one end to the other,
 * DoFirstToLast or DoLastToFirst asks that view for the next or previous RankInfo and refills the
 * row through InitInfo, or hides the row when none is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankGroup : InfiniteItem
{
    private Text txtName;
    private Text txtRank;
    private Image imgRank;
    private float recorderHeight;

    /// <summary>
    /// NonSerialized keeps Unity from serializing this public field; it is filled in Awake.
    /// </summary>
    [NonSerialized]
    public GameObject Go_Group;


    protected RanklistScrollView RanklistScrollRect;

    private List<Rank_HeroIcon> Herolist = new List<Rank_HeroIcon>();

    protected override void Awake()
    {
        base.Awake();

        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Name");
        txtRank = UGUITool.GetChildControl<Text>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Txt_Rank");
        imgRank = UGUITool.GetChildControl<Image>(this.gameObject, "Go_GeneralRankGroup/Go_Group/Img_Rank");

        // Exactly three hero slots, Go_HeroIcon0 to Go_HeroIcon2, are expected, and a missing one
        // throws here.
        for (int i = 0; i < 3; i++)
        {
            string root = string.Format("Go_GeneralRankGroup/Go_Group/Go_TeamIcon/Go_HeroIcon{0}", i);
            Herolist.Add(transform.Find(root).GetComponent<Rank_HeroIcon>());
        }
        Go_Group = transform.Find("Go_GeneralRankGroup/Go_Group").gameObject;
        recorderHeight = mRect.rect.height;

        RanklistScrollRect = (RanklistScrollView)scrollRect;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_info"></param>
    public void InitInfo(RankInfo _info)
    {
        // A null info returns early and leaves the row showing whatever it held before.
        if (_info == null)
        {
            return;
        }

        txtName.text = _info.mName;

        // Ranks of 3 or below use a badge sprite named by the rank, so rank 2 loads Adorn_Rank_02;
        // higher ranks show the number as text.
        if (_info.rank <= 3)
        {
            RefIcon.SetSprite(imgRank, string.Format("Adorn_Rank_0{0}", _info.rank));
            imgRank.gameObject.SetActive(true);
            txtRank.gameObject.SetActive(false);
        }
        else
        {
            txtRank.gameObject.SetActive(true);
            txtRank.text = _info.rank.ToString();
            imgRank.gameObject.SetActive(false);
        }

        // Slots past the end of mHeroList are hidden, so two heroes leave slot 2 hidden; any
        // heroes beyond the third are not shown.
        for (int i = 0; i < Herolist.Count; i++)
        {
            if (i >= _info.mHeroList.Count)
            {
                Herolist[i].gameObject.SetActive(false);
            }
            else
            {
                Herolist[i].gameObject.SetActive(true);
                Herolist[i].InitInfo(_info.mHeroList[i]);
            }
        }
    }

    /// <summary>
    /// 头到尾
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        // A null result means the scroll view has no entry for this position, so the row is hidden
        // instead of refilled.
        RankInfo _info = RanklistScrollRect.GetNextItem();
        if (_info != null)
        {
            InitInfo(_info);
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 尾到头
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        RankInfo _info = RanklistScrollRect.GetLastItem();
        if (_info != null)
        {
            InitInfo(_info);
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
