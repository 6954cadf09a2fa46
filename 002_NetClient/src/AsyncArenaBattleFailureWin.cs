/*
 * Shows a battle-defeat result window in one of three modes: duelist, UGC, or async arena. The
 * mode depends on the type of the window's biz object. OnInitGUI looks up every control once by
 * its hierarchy path. OnAfterOpen casts the biz, shows the matching section, fills in names, icons
 * and counters, and starts number animations that first shrink the text, then count up. Confirm
 * leaves the stage: a duelist result quits the dungeon stage and reopens the duelist main window,
 * and any other result sends a QuitStage message. OnPreClose removes the button listeners that
 * OnAfterOpen added.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//天梯挑战

public class AsyncArenaBattleFailureWin : UIBaseWindow
{
    /// <summary>The name the window controller knows this window by.</summary>
    public const string WinName = "AsyncArenaBattleFailureWin";

    /// <summary>
    /// Both buttons are found under Go_BtnList; their click handlers are attached on every open and
    /// cleared on every close.
    /// </summary>
    private Button Btn_Data;
    private Button Btn_Confirm;

    /// <summary>
    /// Host object for the defeat effect that PlayBoomEffect stops and replays.
    /// </summary>
    private GameObject Go_BoomEffect;
    private GameObject Go_UGCBattle;
    private Text txt_ugc_curScore;

    private Text txt_enemyName;
    private Text txt_playerName;
    private Image img_playerIcon;
    private Image img_enemyIcon;

    //元素对决
    private GameObject go_duelistBattle;
    private Text txt_curScore_duelist;
    private GameObject go_extraScore;
    private Text txt_extraScore_duelist;
    private Text text_nextTitleScore_duelist;

    //资源
    private GameObject go_coin;

    //天梯
    private GameObject go_AsyncArena;

    private Text txt_coin;

    //天梯
    private Text arena_Rank;
    private Image Img_GradeIcon;
    private Text Txt_TeamExp;
    private GameObject Go_TeamExp;

    NewUGCBattleResBiz ugcBattleResBiz;
    DuelistBattleResBiz duelistBattleResBiz;
    AsyncBattleFailBiz failBiz;
    /// <summary>
    /// True when the window biz is a DuelistBattleResBiz; this check comes first in OnAfterOpen and
    /// also picks the exit path in On_BtnConfirm.
    /// </summary>
    bool IsDuelist => duelistBattleResBiz != null;

    /// <summary>
    /// Transform.Find returns null for a wrong path, so reading .gameObject on it throws here, at
    /// init, rather than later when the window fills in data.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Data = UGUITool.GetChildControl<Button>(this.gameObject, "Go_BtnList/Btn_Data");
        Btn_Confirm = UGUITool.GetChildControl<Button>(this.gameObject, "Go_BtnList/Btn_Confirm");

        Go_BoomEffect = this.transform.Find("Failure/Go_BoomEffect").gameObject;
        Go_UGCBattle = this.transform.Find("Go_UGCBattle").gameObject;

        txt_ugc_curScore = UGUITool.GetChildControl<Text>(Go_UGCBattle, "Go_RankUp/Go_CurrentRank/Txt_CurrentRankNum");

        txt_enemyName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_PeakBattle/Go_Enemy/Go_EnemyName/Txt_Name");
        txt_playerName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_PeakBattle/Go_Player/Go_PlayerName/Txt_Name");
        img_playerIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_PeakBattle/Go_Player/Img_PlayerIcon");
        img_enemyIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_PeakBattle/Go_Enemy/Img_EnemyIcon");

        //元素 Go_DuelistBattle
        go_duelistBattle = transform.FindChild("Go_DuelistBattle").gameObject;
        txt_curScore_duelist = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_Rank/Go_CurrentRank/Txt_CurrentRankNum");
        go_extraScore = transform.FindChild("Go_DuelistBattle/Go_Rank/Go_ExtraRank").gameObject;
        txt_extraScore_duelist = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_Rank/Go_ExtraRank/Txt_RankNum");
        text_nextTitleScore_duelist = UGUITool.GetChildControl<Text>(this.gameObject, "Go_DuelistBattle/Go_NextRank/Txt_NextRankNum");

        //资源
        go_coin = transform.Find("Go_Resource/Go_Coin").gameObject;
        txt_coin = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Resource/Go_Coin/Txt_Coin");

        Txt_TeamExp = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Resource/Go_TeamExp/Txt_Coin");
        Go_TeamExp = transform.Find("Go_Resource/Go_TeamExp").gameObject;
        //天梯
        go_AsyncArena = transform.Find("Go_AsyncArena").gameObject;
        arena_Rank = UGUITool.GetChildControl<Text>(go_AsyncArena, "Go_RankUp/Go_CurrentRank/Txt_CurrentRankNum");
        Img_GradeIcon = UGUITool.GetChildControl<Image>(go_AsyncArena, "Go_RankUp/Img_GradeIcon");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Each cast yields null unless windowBiz is that type; the branches below test duelist,
        // then UGC, then fail, and if none match only the buttons get wired.
        ugcBattleResBiz = this.windowBiz as NewUGCBattleResBiz;
        duelistBattleResBiz = this.windowBiz as DuelistBattleResBiz;
        failBiz = this.windowBiz as AsyncBattleFailBiz;

        Btn_Data.interactable = true;
        // Added on each open and removed in OnPreClose, so reopening the window does not stack
        // duplicate handlers.
        Btn_Data.onClick.AddListener(On_BtnData);
        Btn_Confirm.onClick.AddListener(On_BtnConfirm);


        if (IsDuelist)
        {
            Go_UGCBattle.SetActive(false);
            go_duelistBattle.SetActive(true);
            go_AsyncArena.SetActive(false);
            txt_playerName.text = duelistBattleResBiz.MyName;
            txt_enemyName.text = duelistBattleResBiz.EnemyName;

            // A missing actor entry falls back to an empty sprite name instead of dereferencing
            // null.
            var actorData = RefActor.GetRefData(duelistBattleResBiz.MyIcon);
            RefIcon.SetSprite(this.img_playerIcon, actorData == null ? string.Empty : actorData.HeadIcon);

            actorData = RefActor.GetRefData(duelistBattleResBiz.EnemyIcon);
            RefIcon.SetSprite(this.img_enemyIcon, actorData == null ? string.Empty : actorData.HeadIcon);

            txt_curScore_duelist.text = duelistBattleResBiz.Score.ToString();
            if (duelistBattleResBiz.AddScore <= 0)
            {
                go_extraScore.SetActive(true);
                txt_extraScore_duelist.text = Mathf.Abs(duelistBattleResBiz.AddScore).ToString();
            }
            text_nextTitleScore_duelist.text = duelistBattleResBiz.NextTitleScore.ToString();

            // The coin row is shown only for positive gold; zero or negative gold hides it.
            if (duelistBattleResBiz.RewardGold > 0)
            {
                go_coin.SetActive(true);
                txt_coin.text = duelistBattleResBiz.RewardGold.ToString();
            }
            else
            {
                go_coin.SetActive(false);//默认是激活的
            }
            Go_TeamExp.SetActive(true);
            Txt_TeamExp.text = duelistBattleResBiz.TeamExp.ToString();


        }
        else if (ugcBattleResBiz != null)
        {
            Go_UGCBattle.SetActive(true);
            go_duelistBattle.SetActive(false);
            go_AsyncArena.SetActive(false);
            txt_playerName.text = ugcBattleResBiz.MyName;
            txt_enemyName.text = ugcBattleResBiz.EnemyName;

            var actorData = RefActor.GetRefData(ugcBattleResBiz.MyIcon);
            RefIcon.SetSprite(this.img_playerIcon, actorData == null ? string.Empty : actorData.HeadIcon);

            actorData = RefActor.GetRefData(ugcBattleResBiz.EnemyIcon);
            RefIcon.SetSprite(this.img_enemyIcon, actorData == null ? string.Empty : actorData.HeadIcon);

            txt_coin.text = ugcBattleResBiz.Gold.ToString();
            // The data button is hidden in UGC mode.
            this.Btn_Data.gameObject.SetActive(false);

            // Gold counts up on txt_coin, while the UGC score is written straight from
            // CharacterMgr without animation.
            TextInfo info = new TextInfo(ugcBattleResBiz.Gold, txt_coin);
            txt_ugc_curScore.text = Singleton<CharacterMgr>.Instance.UgcScore.Value.ToString();
            StartCoroutine("CO_EnarningShrink", info);
            Go_TeamExp.SetActive(false);

        }

        else if (failBiz != null)
        {
            Go_UGCBattle.SetActive(false);
            go_duelistBattle.SetActive(false);
            go_AsyncArena.SetActive(true);
            Go_TeamExp.SetActive(true);

            txt_playerName.text = failBiz.MyName;
            txt_enemyName.text = failBiz.enemyAsyncTeamInfo.OpponentName;

            var actorData = RefActor.GetRefData(failBiz.MyIcon);
            RefIcon.SetSprite(this.img_playerIcon, actorData == null ? string.Empty : actorData.HeadIcon);

            actorData = RefActor.GetRefData(failBiz.enemyAsyncTeamInfo.Icon);
            RefIcon.SetSprite(this.img_enemyIcon, actorData == null ? string.Empty : actorData.HeadIcon);

            // The sprite name is built from the stage value, e.g. stage 3 gives "Icon_Grade_3".
            RefIcon.SetSprite(this.Img_GradeIcon, string.Format("Icon_Grade_{0}", failBiz.mMyStage));


            // Three coroutines run side by side, each driving its own Text: gold, rank and team
            // exp.
            TextInfo info = new TextInfo(failBiz.goldReward, txt_coin);
            StartCoroutine("CO_EnarningShrink", info);

            // The int rank becomes the float EndValue of TextInfo; CO_EnarningShrink checks it
            // against arena_Rank by reference.
            int intextscore = failBiz.rank;
            info = new TextInfo(intextscore, arena_Rank);
            StartCoroutine("CO_EnarningShrink", info);

            info = new TextInfo(failBiz.teamExp, Txt_TeamExp);
            StartCoroutine("CO_EnarningShrink", info);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Data.onClick.RemoveAllListeners();
        Btn_Confirm.onClick.RemoveAllListeners();
    }
    void On_BtnData()
    {
        UGUITool.IgnoreRaycast(this.Btn_Data.gameObject);
        // Opens the battle data window with duelistBattleResBiz as its biz, after marking the
        // button to ignore raycasts.
        Singleton<UIWindowController>.Instance.OpenWindow("BattleDateInfoWin", duelistBattleResBiz, null);
    }
    void On_BtnConfirm()
    {
        if (IsDuelist)
        {
            // The cast yields nothing unless the current stage is a DungeonStage, and in that case
            // the click does nothing.
            DungeonStage curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (curStage)
            {
                //课金判定标志位,就不走帮助判定了
                MainStage.isFirstCreat = false;
                // QuitStage hands over a callback _cb; the duelist main window is opened and _cb
                // runs from its completion callback, so the stage exit finishes after that window
                // is up.
                curStage.QuitStage(-1, (_cb) =>
                {
                    DuelistMainBiz.OpenDuelistMainWin(() => { _cb(); });
                });
            }
        }
        else
        {
            // UGC and arena results leave through the message system, not a direct stage call.
            MsgSender.SendMsg(SendType.QuitStage);
        }
    }
    void PlayBoomEffect()
    {
        if (Go_BoomEffect == null)
        {
            return;
        }
        // The effect is stopped first so a replay starts from the beginning instead of layering
        // over a running one.
        Singleton<SFXPlay>.Instance.Stop(Go_BoomEffect);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_BoomEffect, "E_UI_BattleFailure_1", 100, true, WindowType.Normal);
    }

    /// <summary>
    /// The text first reads "0" and shrinks from 1.5x to 1x over 0.3 seconds; then the count-up
    /// coroutine takes over on the same TextInfo.
    /// </summary>
    IEnumerator CO_EnarningShrink(TextInfo _info)
    {
        #region for UGCCompleteWin
        // An arena rank of zero or below shows the "OutLeaderboard" text and skips the animation.
        // Other counters, such as gold or team exp, count up to their value, including "0".
        if (_info.EndValue <= 0 && _info.ShowText == arena_Rank)
        {
            _info.ShowText.text = GameMessage.GetLang("OutLeaderboard");
            yield break;
        }
        #endregion
        _info.ShowText.text = "0";
        float beginScale = 1.5f;
        _info.ShowText.transform.localScale = Vector3.one * beginScale;
        float duration = 0.3f;
        float pass = 0f;

        while (pass < duration)
        {
            pass += Time.deltaTime;
            // The clamp makes the last frame land exactly on pass == duration, so the scale ends
            // at exactly 1.
            pass = Mathf.Clamp(pass, 0, duration);
            _info.ShowText.transform.localScale = Vector3.Lerp(Vector3.one * beginScale, Vector3.one, pass / duration);
            yield return null;
        }
        // Started by name string, so renaming CO_EnarningValuceAnim would silently stop the
        // count-up.
        StartCoroutine("CO_EnarningValuceAnim", _info);
    }

    /// <summary>
    /// Interpolates from 0 to EndValue over one second and truncates each frame to an int; e.g.
    /// EndValue 250 at half time shows "125".
    /// </summary>
    IEnumerator CO_EnarningValuceAnim(TextInfo _info)
    {
        float curResult = 0f;
        float TimeDuration = 1f;
        float pass = 0f;
        while (pass < TimeDuration)
        {
            pass += Time.deltaTime;
            // The clamp keeps pass at or below one second, so the last loop frame interpolates at
            // exactly 1.
            pass = Mathf.Clamp(pass, 0, TimeDuration);
            curResult = Mathf.Lerp(0, _info.EndValue, pass / TimeDuration);
            _info.ShowText.text = ((int)curResult).ToString();
            yield return null;
        }
        // A final write shows the exact end value once the loop finishes.
        _info.ShowText.text = ((int)_info.EndValue).ToString();
    }
}

/// <summary>
/// Pairs a target number with the Text that displays it; being a struct, each coroutine receives
/// its own copy.
/// </summary>
public struct TextInfo
{
    public float EndValue;
    public Text ShowText;
    public TextInfo(float _endValue, Text _ShowText)
    {
        this.EndValue = _endValue;
        this.ShowText = _ShowText;
    }
}
