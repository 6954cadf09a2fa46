/*
 * Drives one opponent card in the async arena list. InitInfo binds an OpponentInfo and the arena
 * biz. Most of the layout depends on whether the opponent's Periodnumber equals the player's
 * mMyStage. The fight button runs a chain of checks before opening team editing. The team frame
 * opens the opponent's team info.
 */
using UnityEngine;
using LuaInterface;
using UnityEngine.UI;

public class TargetAsyncArenaInfo
{
    public string TeamLevel;
    public string TeamName;
    public int RankNum;
}
public class Go_TargetAsyncArena: MonoBehaviour {

    private Text Txt_Num;
    private Text Txt_RankNum;
    private Text Txt_TeamLevel;
    private Text Txt_Name;
    private Text Txt_RankUpTip;
    private Image Img_TeamIcon;
    private Image Img_RankGrade;
    private Image Img_TeamLevelFrame;
    private Image Img_Quest;
    private Image Img_Bg;
    private Button Btn_Fight;
    private Text Text_Fight;
    private Text Txt_PowerNum;
    private Button Btn_TeamFrame;
    private GameObject Go_Power;
    private GameObject Go_Rank;
    private AsyncArenaPvpBiz Biz;
    private OpponentInfo mBindOpponent;

    void Awake ()
    {
        Btn_Fight= UGUITool.GetChildControl<Button>(gameObject,"Btn_Fight");
        // Searched under the fight button, so this cost text is a child of Btn_Fight.
        Txt_Num = UGUITool.GetChildControl<Text>(Btn_Fight.gameObject, "Go_VigorCost/Txt_Num");
        Text_Fight = UGUITool.GetChildControl<Text>(gameObject, "Btn_Fight/Text_Fight");
        Img_Bg=UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        Txt_RankNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Rank/Txt_RankNum");
        Txt_TeamLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");
        Img_TeamIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        Img_RankGrade = UGUITool.GetChildControl<Image>(gameObject, "Img_RankGrade");
        Img_TeamLevelFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIcon/Img_TeamLevelFrame");
        Img_Quest = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIcon/Img_Quest");
        Btn_TeamFrame = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIcon/Img_TeamFrame");
        
        // Both listeners added here are removed in OnDestroy.
        Btn_Fight.onClick.AddListener(OnBtnFight);
        Btn_TeamFrame.onClick.AddListener(OnIconClick);
       
        Txt_RankUpTip = UGUITool.GetChildControl<Text>(gameObject, "Txt_RankUpTip");
        Go_Rank = transform.Find("Go_Rank").gameObject;
        Go_Power = transform.Find("Go_Power").gameObject;
        Txt_PowerNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_Nun");

    }
    void OnDestroy()
    {
        Btn_Fight.onClick.RemoveAllListeners();
        Btn_TeamFrame.onClick.RemoveAllListeners();
    }

    public void InitInfo(OpponentInfo _info, AsyncArenaPvpBiz _Biz)
    {
        mBindOpponent = _info;
        Biz = _Biz;
        // Same stage shows the opponent's own name; another stage shows a localized grading name,
        // e.g. Periodnumber 4 uses key "Grading_4".
        Txt_Name.text = _Biz.mMyStage == _info.Periodnumber ? _info.name : GameMessage.GetLang(string.Format("Grading_{0}",_info.Periodnumber));
        Go_Rank.SetActive(_Biz.mMyStage == _info.Periodnumber);
        Txt_RankUpTip.gameObject.SetActive(!(_Biz.mMyStage == _info.Periodnumber));
        Img_Quest.gameObject.SetActive(!(_Biz.mMyStage == _info.Periodnumber));
        Img_Bg.gameObject.SetActive(_Biz.mMyStage == _info.Periodnumber);
        Text_Fight.text = _Biz.mMyStage == _info.Periodnumber ? GameMessage.GetLang("PvpChallenge"):GameMessage.GetLang("PvpDegree");
        // Reads the same general key that OnBtnFight checks against vigour, so the shown cost
        // matches the required amount.
        Txt_Num.text = RefGeneral.GetFloatValue("SyncArenaChallengeCost", 0).ToString();
        Txt_RankNum.text = _info.rank.ToString();
        Img_TeamLevelFrame.gameObject.SetActive(_Biz.mMyStage == _info.Periodnumber);
        RefActor RefTempData = RefActor.GetRefData(_info.captainId);
        Img_TeamIcon.gameObject.SetActive(_Biz.mMyStage == _info.Periodnumber);
        // Icon and level are filled only for same-stage opponents; otherwise these widgets keep
        // earlier values but are hidden by the SetActive calls around them.
        if (_Biz.mMyStage == _info.Periodnumber)
        {
            RefIcon.SetSprite(Img_TeamIcon, RefTempData.HeadIcon);
            Txt_TeamLevel.text = _info.teamLevel.ToString();
        }
        Go_Power.SetActive(_Biz.mMyStage == _info.Periodnumber);
        // Power text is written every time, even when Go_Power is hidden.
        Txt_PowerNum.text = _info.combatPower.ToString();
        // The grade icon follows Periodnumber directly, e.g. 2 selects "Icon_Grade_2".
        RefIcon.SetSprite(Img_RankGrade, string.Format("Icon_Grade_{0}", _info.Periodnumber));
    }

    void OnBtnFight()
    {
        // The checks run in a fixed order: full backpack, cooldown, empty defender team, no
        // challenges left, not enough vigour. The first failure shows its tip and stops, so only
        // one message appears per click.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200.0f, 1.0f);
            return;
        }
        IAsyncArenaData _AsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        // A positive time from GetRefreshtime for the current moment means the cooldown is still
        // running.
        if (_AsyncArenaData.GetRefreshtime(System.DateTime.Now) > 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PvpCdTips"), 200.0f, 1.0f);
            return;
        }
        if (Biz.DefenderbattleTeamBiz.HeroList.Count <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChallengeTeamTips"), 200.0f, 1.0f);
            return;
        }
        if (Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChallengeTimesTips_1"), 200.0f, 1.0f);
            return;
        }
        int _num = RefGeneral.GetIntValue("SyncArenaChallengeCost", 0);
        // Vigour is only compared here and not deducted.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) < _num)
        {
            //体力不足
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
            return;
        }
        IAsyncBattleHeroData _AsyncBattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();  
        // The chosen opponent is stored before the team edit window opens, so the stored
        // challenger is already set when that window is created.
        _AsyncBattleHeroData.SetChallengerRank(mBindOpponent);
        TeamEditBiz _Biz = new TeamEditBiz(true, EDungeonType.AsyncBattle, EDungeonTeamType.Attacker, TeamEditType.AsyncArena);
        // The callback passed to OpenWindow closes the arena background and arena windows.
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", _Biz, _win =>
             {
                 OnBtnFightCallBack();
             });
    }
    void OnBtnFightCallBack()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaBgWin");
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin");
       
    }
    void OnIconClick()
    {
        //查看队伍信息
        AsyncArenaTeamInfoBiz Biz = new AsyncArenaTeamInfoBiz(mBindOpponent);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaTeamInfoWin", Biz);
    }

}
