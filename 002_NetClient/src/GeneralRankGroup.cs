/*
 * Defines the data for one ranking entry and the scroll-list row that draws it. A HeroInfo3
 * network record becomes a GeneralRankTeamHeroInfo, and GeneralRankInfo carries one ranked player,
 * where rank 0 marks an empty slot. GeneralRankGroup is a recycled row of an infinite scroll list:
 * when the list moves, it asks GeneralRanklScrollView for the next or previous entry and redraws
 * itself through InitInfo, hiding when that entry is empty. Its check button opens a team or UGC
 * layout window. For the cross-server melee ranking, its load-more button asks GeneralRankBiz for
 * the next page and then has the scroll view refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
//排行榜容器单元

public struct GeneralRankTeamHeroInfo
{
    public int heroID;
    public int level;
    public int star;
    public int breach;
    public int rune;

    public GeneralRankTeamHeroInfo(NetClient.HeroInfo3 _heroinfo)
    {
        heroID = _heroinfo._hero_id;
        level = _heroinfo._level;
        // Stars are converted with CatMathUtil.CalcStarNum rather than copied from the raw _star
        // field.
        star = CatMathUtil.CalcStarNum(_heroinfo._star);
        breach = _heroinfo._breach_level;
        rune = _heroinfo._rune_level;
    }
}


/// <summary>
/// One entry type serves every ranking; layer is shown as the score for each type except
/// Asypvprank, which shows a grade icon instead.
/// </summary>
public struct GeneralRankInfo
{
    public int sgid;                        // 服务器ID
    public int rank;                        //排名
    public string name;                     //名字
    public int level;                       //等级
    public int icon;                        //图标
    public int layer;                       //层数
    public GeneralRankType rankType;        //排名类型
    public int grade;                       //段位
    public GeneralRankTeamHeroInfo[] teamHeroInfo;  // 竞技场英雄信息

    /// <summary>
    /// Sets only the rank; every other field is zeroed, empty or null, and the type defaults to
    /// PowerRank.
    /// </summary>
    public GeneralRankInfo(int _rank)
    {
        sgid = 0;
        rank = _rank;
        name = string.Empty;
        level = 0;
        icon = 0;
        layer = 0;
        rankType = GeneralRankType.PowerRank;
        grade = 0;
        teamHeroInfo = null;
    }
}
public class GeneralRankGroup : InfiniteItem
{
    private float recorderHeight;
    protected GeneralRanklScrollView generalRanklScrollView;
    //排名
    private Text Txt_Rank;
    //名字
    private Text Txt_Name;
    //服务器
    private Text Txt_Server;

    private Image Img_Rank;
    //积分
    private Text Txt_Score;
    //头衔（王者 钻石 雷达）
    private Image Img_Title;
    private Image Img_TeamIcon;
    private Text Txt_TeamLevel;
    //本类承载的信息
    private GeneralRankInfo info;

    private Button generalRankGroupBtn;

    private Button goMoreApply;

    /// <summary>
    /// Kept across recycling because DoFirstToLast and DoLastToFirst hand it back to InitInfo, so
    /// later rows reach the same instance for paging.
    /// </summary>
    private GeneralRankBiz biz;
    protected override void Awake()
    {
        // Looks up every child control once by fixed hierarchy path, so the prefab must keep these
        // paths. The cast of scrollRect throws if the row sits in a scroll view of any other type.
        base.Awake();

        Txt_Rank = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Rank");

        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Name");

        Txt_Server = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Server");

        Img_Rank = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Img_Rank");

        Txt_Score = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_Layout/Txt_Score");

        Img_Title = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_Layout/Img_Title");

        Img_TeamIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");

        Txt_TeamLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");

        generalRankGroupBtn = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Group/Btn_Check");
        recorderHeight = mRect.rect.height;
        generalRanklScrollView = (GeneralRanklScrollView)scrollRect;

        generalRankGroupBtn.onClick.AddListener(ShowInfo);

        goMoreApply = UGUITool.GetChildControl<Button>(gameObject, "Go_MoreApply");
        goMoreApply.onClick.AddListener(GoMoreApplyOnClick);
    }
    protected override void OnDestroy()
    {
        // Removes the listeners added in Awake.
        base.OnDestroy();
        generalRankGroupBtn.onClick.RemoveAllListeners();
        goMoreApply.onClick.RemoveAllListeners();
    }
    void GoMoreApplyOnClick()
    {
        // Reached only for the cross-melee ranking, the one type whose InitInfo can show this
        // button.
        this.biz.QueryNextCrossMeleeRank(this.QueryNextCrossMeleeRankCallBack);
    }
    void QueryNextCrossMeleeRankCallBack(bool _isOk)
    {
        // On success the scroll view reloads with the new page. On failure a tip is shown, and if
        // this row holds the recorded last entry its button is hidden so that page cannot be
        // requested again from it.
        if (_isOk)
        {
            this.generalRanklScrollView.NextRefreshList();
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CrossMeleeRankTips_1"), 200, 1);
            if (this.biz.LastGeneralRankInfoInfo.rank == info.rank)
            {
                goMoreApply.gameObject.SetActive(false);
            }
        }
    }
    void ShowInfo()
    {
        // UGC entries fetch the defence layout of the player at that rank; every other type asks
        // IGeneralRank for the team and opens the team window once it arrives.
        if (info.rankType == GeneralRankType.UGCRank)
        {
            UGCWarModel UgcWarModel = PersistentMgr.Instance.GetInterface<UGCWarModel>();
            UgcWarModel.RequestRankDefendForm(info.rank, QueryUGCDefendformCallBack);
        }
        else
        {
            IGeneralRank iGeneralRank = PersistentMgr.Instance.GetInterface<IGeneralRank>();
            iGeneralRank.ShowTeamInfo(info, ShowInfoCallBack);

        }
    }
    void ShowInfoCallBack(bool _isOK)
    {
        if (_isOK)
        {
            IGeneralRank iGeneralRank = PersistentMgr.Instance.GetInterface<IGeneralRank>();
            // Team data is read from the interface's cache, which ShowTeamInfo filled before this
            // callback ran.
            RankTeamInfoBiz biz = new RankTeamInfoBiz(info.rankType, info.name, info.level, iGeneralRank.GetTeamInfo());
            Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaTeamInfoWin", biz);
        }

    }
    void QueryUGCDefendformCallBack(bool _ok, UGCDefendForm _defendForm)
    {
        if (_ok)
        {
            UGCTileEditBiz biz = new UGCTileEditBiz(_defendForm);
            // Once the edit window has opened, every other window is closed so it stands alone.
            Singleton<UIWindowController>.Instance.OpenWindow("UGCTileEditWin", biz, (win) =>
            {
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("UGCTileEditWin");
            });
        }
    }
    public void InitInfo(GeneralRankInfo _info, GeneralRankBiz _biz)
    {
        // Rows are reused, so the load-more button is reset to hidden and the check button to
        // shown before the type branches run. Each branch sets the active state of Img_Title, so
        // no title visibility carries over from the previous entry.
        info = _info;
        biz = _biz;
        RefActor refactor = RefActor.GetRefData(_info.icon);
        RefIcon.SetSprite(Img_TeamIcon, refactor.HeadIcon);
        Txt_TeamLevel.text = _info.level.ToString();
        goMoreApply.gameObject.SetActive(false);
        generalRankGroupBtn.gameObject.SetActive(true);
        // The server name is shown only for the cross-server melee ranking.
        Txt_Server.gameObject.SetActive(info.rankType == GeneralRankType.CrossMeleeRank);
        //如果是竞技场则特殊处理
        if (_info.rankType == GeneralRankType.Asypvprank)
        {
            Txt_Score.gameObject.SetActive(false);
            Img_Title.gameObject.SetActive(true);
            // Grade 5 gives the sprite name Icon_Grade_5.
            RefIcon.SetSprite(Img_Title, string.Format("Icon_Grade_{0}", _info.grade));
        }
        else if (_info.rankType == GeneralRankType.Peakednessrank)
        {
            Txt_Score.gameObject.SetActive(true);
            Txt_Score.text = _info.layer.ToString();
            Img_Title.gameObject.SetActive(true);
            IDuelistRankModel duelModel = PersistentMgr.Instance.GetInterface<IDuelistRankModel>();
            // The layer value is treated as a score and mapped to a duelist title through the rank
            // model.
            RefDuelistTitle refDuelistTitle = RefDuelistTitle.GetRefdata(duelModel.GetScoreRankByScore(_info.layer));
            RefIcon.SetSprite(Img_Title, refDuelistTitle.TitleIcon);
        }
        else if (_info.rankType == GeneralRankType.meleeRank)
        {
            Txt_Score.gameObject.SetActive(true);
            Txt_Score.text = _info.layer.ToString();
            Img_Title.gameObject.SetActive(true);

            MeleeBattleModel model = PersistentMgr.Instance.GetInterface<MeleeBattleModel>();
            // The melee title comes from the rank position, not from the score.
            RefFreePvPRankBonus refTable = model.GetGrading(_info.rank);
            RefIcon.SetSprite(Img_Title, refTable.Icon);
        }
        else if (_info.rankType == GeneralRankType.CrossMeleeRank)
        {
            generalRankGroupBtn.gameObject.SetActive(false);
            Txt_Score.gameObject.SetActive(true);
            Txt_Score.text = _info.layer.ToString();
            Img_Title.gameObject.SetActive(true);

            MeleeBattleModel model = PersistentMgr.Instance.GetInterface<MeleeBattleModel>();
            RefFreePvPRankBonus refTable = model.GetGrading(_info.rank);
            RefIcon.SetSprite(Img_Title, refTable.Icon);
            // Until a page has loaded, the last entry's rank is 0 and the button stays hidden.
            // After that, only the row holding that last rank shows it.
            if (this.biz.LastGeneralRankInfoInfo.rank != 0)
            {
                goMoreApply.gameObject.SetActive(this.biz.LastGeneralRankInfoInfo.rank == info.rank);
            }
            GuildCompetitionModel configModel = PersistentMgr.Instance.GetInterface<GuildCompetitionModel>();
            // sgid is the server ID, turned here into a display name.
            Txt_Server.text = configModel.GetSeverName(_info.sgid);
        }
        else
        {
            Img_Title.gameObject.SetActive(false);
            Txt_Score.gameObject.SetActive(true);
            Txt_Score.text = _info.layer.ToString();
        }
        //设置名字
        Txt_Name.text = _info.name;

        //如果排名前三则显示图片，否则显示文字
        if (_info.rank <= 3)
        {
            // Ranks up to 3 use a medal sprite, e.g. rank 2 gives Adorn_Rank_02; higher ranks are
            // shown as text instead.
            RefIcon.SetSprite(Img_Rank, string.Format("Adorn_Rank_0{0}", _info.rank));
            Img_Rank.gameObject.SetActive(true);
            Txt_Rank.gameObject.SetActive(false);
        }
        else
        {
            Txt_Rank.gameObject.SetActive(true);
            Txt_Rank.text = _info.rank.ToString();


            Img_Rank.gameObject.SetActive(false);
        }
    }
    public override void DoFirstToLast()
    {
        // Runs when scrolling moves this row from the top end to the bottom. It takes the scroll
        // view's next entry and hides itself when that entry has rank 0, which is treated as no
        // entry.
        base.DoFirstToLast();
        GeneralRankInfo temp_info = generalRanklScrollView.GetNextItem();

        if (temp_info.rank != 0)
        {
            InitInfo(temp_info, biz);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    public override void DoLastToFirst()
    {
        // Mirrors DoFirstToLast for scrolling the other way, using the scroll view's previous
        // entry.
        base.DoLastToFirst();
        GeneralRankInfo temp_info = generalRanklScrollView.GetLastItem();

        if (temp_info.rank != 0)
        {
            InitInfo(temp_info, biz);

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
